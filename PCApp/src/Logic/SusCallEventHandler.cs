/*
 * Callback signature reporting a connection id, its peer type and a SusCallStatus.
 */
namespace PCApp.Logic
{
    public delegate void SusCallEventHandler(int connectionId, PeerType unitType, SusCallStatus susCallStatus);
}
