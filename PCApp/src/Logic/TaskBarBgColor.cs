/*
 * Taskbar background color choices; NONE is first, so it is the default value.
 */
namespace PCApp.Logic
{
    public enum TaskBarBgColor
    {
        NONE,
        GREEN,
        YELLOW,
        RED
    }
}
