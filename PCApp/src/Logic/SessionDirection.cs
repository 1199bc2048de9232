/*
 * Two-value enum that marks a session as outgoing or incoming.
 */
namespace PCApp.Logic
{
    public enum SessionDirection
    {
        Outgoing,
        Incoming
    }
}
