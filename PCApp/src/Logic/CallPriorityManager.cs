/*
 * Keeps the connection ids of active calls in the order their calls began and is driven by SIP
 * status notifications. Each notification rereads that connection's status and updates the list
 * under its lock. TopPriorityCallChanged is then raised outside the lock.
 */
using System.Collections.Generic;
using PCApp.Connections;

namespace PCApp.Logic
{
	/// <summary>
	/// 呼(着信・発信・モニタ・通話)のあるインターフォンを呼の開始順に保持し、最優先の呼(とその状態)が変わったことを通知します
	/// </summary>
	public class CallPriorityManager
	{
		/// <summary>
		/// 優先コールが変わったことを通知します
		/// </summary>
		/// <param name="connectionId">優先順位が最も高いコールの、インターフォンの接続ID。なければ -1</param>
		public delegate void CallPriorityEventHandler(int connectionId);

		public event CallPriorityEventHandler TopPriorityCallChanged;

		private IpAdapterConnection[] m_ipAdapterConnectionArray;
		private List<int> m_callList = new List<int>();

		public CallPriorityManager(IpAdapterConnection[] ipAdapterConnectionArray)
		{
			m_ipAdapterConnectionArray = ipAdapterConnectionArray;
		}

		/// <summary>
		/// 呼び出し元がすでにアクティブにした呼を先頭に移します(通知はしません)
		/// </summary>
		public void BringToTop(int connectionId)
		{
			lock (m_callList)
			{
				if (m_callList.Remove(connectionId))
				{
					m_callList.Insert(0, connectionId);
				}
			}
		}

		/// <summary>
		/// 接続状態を読み直し、最優先の呼またはその状態が変わったら通知します
		/// </summary>
		public void SipConnectionStatusChangedEventHandler(int connectionId)
		{
			int topBefore, topAfter;
			lock (m_callList)
			{
				topBefore = (m_callList.Count > 0) ? m_callList[0] : -1;
				// connectionId indexes the adapter array directly, so it must be in range. The
				// four active statuses append a new id at the end; any other status removes it.
				switch (m_ipAdapterConnectionArray[connectionId].ConnectionInfo.sipConnectionStatus)
				{
					case SipConnectionStatus.Trying:
					case SipConnectionStatus.Ringing:
					case SipConnectionStatus.Getcall:
					case SipConnectionStatus.Connected:
						if (!m_callList.Contains(connectionId))
						{
							m_callList.Add(connectionId);
						}
						break;
					default:
						m_callList.Remove(connectionId);
						break;
				}
				topAfter = (m_callList.Count > 0) ? m_callList[0] : -1;
			}
			// Also fires when the changed connection is the top one, so its status changes are
			// reported. E.g. with [3,5], 5 ending raises nothing, 3 becoming Connected raises 3,
			// and the last call ending raises -1.
			if ((topBefore != topAfter || topAfter == connectionId) && TopPriorityCallChanged != null)
			{
				TopPriorityCallChanged(topAfter);
			}
		}
	}
}
