/*
 * Callback signature reporting a connection id with a boolean unlock status.
 */
namespace PCApp.Logic
{
    public delegate void UnlockStatusEventHandler(int connectionId, bool unlockStatus);
}
