namespace PCApp.Logic
{
    public enum SusCallStatus
    {
        Begin,
        End,
        CALL_START = Begin
    }
}
