/*
 * Numbers connection messages. T01 through T10 take the consecutive values 1 to 8, while T07 and
 * T08 jump to 16 and 32.
 */
namespace PCApp.Forms
{
    public enum ConnectionMessageId : int
    {
        None = 0,  /* 0 null */
        T01 = 1    /* 1  T01  --  */,
        T02 = 2    /* 2  T02  -- */,
        T03 = 3    /* 3  T03  -- */,
        T04A = 4    /* 4  T04A  -- */,
        T04B = 5    /* 5  T04B  -- */,
        T05 = 6    /* 6  T05  -- */,
        T06 = 7    /* 7  T06  -- */,        
        T10 = 8    /* 8  T10  -- */,
        T07 = 16,
        T08 = 32
    }
}
