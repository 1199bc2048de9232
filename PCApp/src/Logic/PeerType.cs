/*
 * The peer roles Parent, Child1 and Child2 take the values 300 to 302.
 */
namespace PCApp.Logic
{
    /// <summary>
    /// 相手側の機器の種別
    /// </summary>
    public enum PeerType
    {
        None = 0,   //通常時は None

        Parent = 300,
        Child1 = 301,
        Child2 = 302,
        Monitor = 303
    }
}
