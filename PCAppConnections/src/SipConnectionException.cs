/*
 * Carries a nonzero native result code, which ErrorCode returns; for code 5 the message reads "SIP
 * connection error 5".
 */
using System;

namespace PCApp.Connections
{
    /// <summary>
    /// ネイティブSIP接続の異常終了(戻り値が0以外)を表す例外
    /// </summary>
    public class SipConnectionException : Exception
    {
        private int m_errorCode;

        public SipConnectionException(int errorCode)
            : base("SIP connection error " + errorCode)
        {
            m_errorCode = errorCode;
        }

        public int ErrorCode
        {
            get { return m_errorCode; }
        }
    }
}
