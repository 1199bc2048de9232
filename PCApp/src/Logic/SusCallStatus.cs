/*
 * Begin and End states carried by each SusCallEventHandler callback.
 */
namespace PCApp.Logic
{
    public enum SusCallStatus
    {
        Begin,
        End
    }
}
