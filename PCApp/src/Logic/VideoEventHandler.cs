/*
 * Callback signature that delivers a System.Drawing Image tagged with its VideoType.
 */
using System.Drawing;

namespace PCApp.Logic
{
    public delegate void VideoEventHandler(Image image, VideoType videoType);
}
