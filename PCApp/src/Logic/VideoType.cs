/*
 * Tag sent with each image to VideoEventHandler; Blank is the default value.
 */
namespace PCApp.Logic
{
    public enum VideoType
    {
        Blank,
        Normal,
        Wait
    }
}
