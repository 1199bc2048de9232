/*
 * Queues outgoing SIP MESSAGE or INFO requests from any thread and sends them one at a time on a
 * dedicated sender thread. Callers hand a request to SendByThread, which copies its fields into a
 * slot of a fixed 1024-slot ring buffer. The sender thread polls that buffer every 50 ms and calls
 * SendMesg or SendInfo on the request's connection. A mutex guards the slots and both positions. A
 * slot whose method is -1 counts as free. StartMsgInfoThread must run first, or requests are
 * discarded. StopMsgInfoThread blocks until every queued request has been sent.
 */
using System.Threading;

using PCApp.Logic;

namespace PCApp.Connections
{
    public class MesgInfoSender
    {
        /// <summary>
        /// Method codes that SendMsgInfo switches on; a request with any other value is dequeued
        /// and nothing is sent.
        /// </summary>
        public const int METHOD_MESG = 1;
        public const int METHOD_INFO = 2;

        /// <summary>
        /// One queued request; SendMsgInfo uses content when it is non-null and falls back to
        /// contentByte otherwise.
        /// </summary>
        private struct MsgInfoData
        {
            public _SipConnection sipCon;
            public int method;
            public PeerType peerType;
            public string sipTargetServiceDomain;
            public string contentType;
            public string contentEncoding;
            public string content;
            public byte[] contentByte;
            public int contentLength;
            public int onDialogFlag;
        }

        /// <summary>
        /// Fixed ring buffer that never grows; a slot is occupied exactly when its method is not
        /// -1.
        /// </summary>
        private MsgInfoData[] m_msgInfoData = new MsgInfoData[MAX_QUEUE_LEN];
        public const int MAX_QUEUE_LEN = 1024;
        /// <summary>
        /// Each position is wrapped to 0 on the next call once it reaches MAX_QUEUE_LEN, so between
        /// calls it may briefly read 1024.
        /// </summary>
        private int m_enQueuePos;
        private int m_deQueuePos;

        /// <summary>
        /// Milliseconds for Mutex.WaitOne: 1,000,000 ms is about 16.7 minutes, after which Enqueue
        /// or Dequeue give up and return false.
        /// </summary>
        public const int MUTEX_TIMEOUT = 1000000;

        /// <summary>
        /// Shared by callers of SendByThread (through Enqueue) and the sender thread (through
        /// Dequeue).
        /// </summary>
        private Mutex m_mutex = new Mutex();

        private Thread m_senderThread;
        private bool m_isStopThread;

        public void StartMsgInfoThread()
        {
            // A second start while the thread runs does nothing; the queue is reset only when a
            // new thread is created.
            if (m_senderThread == null)
            {
                InitQueue();
                m_isStopThread = false;
                m_senderThread = new Thread(new ThreadStart(SendThreadFunc));
                m_senderThread.Start();
            }
        }

        public void StopMsgInfoThread()
        {
            if (m_senderThread != null)
            {
                m_isStopThread = true;
                // Join returns only after SendThreadFunc's final drain loop has emptied the queue,
                // so this call can block while pending sends run.
                m_senderThread.Join();
                m_senderThread = null;
            }
        }

        /// <summary>
        /// String-body variant; contentByte is left null.
        /// </summary>
        public void SendByThread(_SipConnection sipCon, int method, PeerType peerType, string sipTargetServiceDomain,
                       string contentType, string contentEncoding, string content, int contentLength, int onDialogFlag)
        {
            MsgInfoData data;
            data.sipCon = sipCon;
            data.method = method;
            data.peerType = peerType;
            data.sipTargetServiceDomain = sipTargetServiceDomain;
            data.contentType = contentType;
            data.contentEncoding = contentEncoding;
            data.content = content;
            data.contentByte = null;
            data.contentLength = contentLength;
            data.onDialogFlag = onDialogFlag;

            // Requests made before StartMsgInfoThread or after StopMsgInfoThread are discarded.
            // Enqueue's false result (full queue or mutex timeout) is ignored, so those requests
            // are discarded too.
            if (m_senderThread != null)
            {
                Enqueue(data);
            }
        }

        public void SendByThread(_SipConnection sipCon, int method, PeerType peerType, string sipTargetServiceDomain,
               string contentType, string contentEncoding, byte[] contentByte, int contentLength, int onDialogFlag)
        {
            MsgInfoData data;
            data.sipCon = sipCon;
            data.method = method;
            data.peerType = peerType;
            data.sipTargetServiceDomain = sipTargetServiceDomain;
            data.contentType = contentType;
            data.contentEncoding = contentEncoding;
            data.contentByte = contentByte;
            // Setting content to null is what makes SendMsgInfo take the byte[] overload.
            data.content = null;
            data.contentLength = contentLength;
            data.onDialogFlag = onDialogFlag;

            if (m_senderThread != null)
            {
                Enqueue(data);
            }
        }

        private void SendThreadFunc()
        {
            // Reused for every request; each successful Dequeue overwrites all of its fields.
            MsgInfoData data = new MsgInfoData();

            while (!m_isStopThread)
            {
                if (Dequeue(ref data))
                {
                    SendMsgInfo(data);
                }
                else
                {
                    // Idle back-off when the queue is empty, so a new request can wait up to about
                    // 50 ms before it is sent.
                    Thread.Sleep(50);
                }
            }

            // After the stop flag is set, remaining requests are sent without sleeping until
            // Dequeue finds a free slot.
            while (Dequeue(ref data))
            {
                SendMsgInfo(data);
            }
        }

        private void SendMsgInfo(MsgInfoData data)
        {
            // A SipConnectionException drops only that request and the sender thread keeps
            // running; other exception types are not caught here.
            try
            {
                switch (data.method)
                {
                    case METHOD_MESG:
                        // A string-variant call made with null content also lands in the byte[]
                        // branch, with contentByte null.
                        if (data.content != null)
                        {
                            data.sipCon.SendMesg((int)data.peerType, data.sipTargetServiceDomain, data.contentType, data.contentEncoding, data.content, data.contentLength, data.onDialogFlag);
                        }
                        else
                        {
                            data.sipCon.SendMesg((int)data.peerType, data.sipTargetServiceDomain, data.contentType, data.contentEncoding, data.contentByte, data.contentLength, data.onDialogFlag);
                        }
                        break;
                    case METHOD_INFO:
                        if (data.content != null)
                        {
                            data.sipCon.SendInfo((int)data.peerType, data.sipTargetServiceDomain, data.contentType, data.contentEncoding, data.content, data.contentLength, data.onDialogFlag);
                        }
                        else
                        {
                            data.sipCon.SendInfo((int)data.peerType, data.sipTargetServiceDomain, data.contentType, data.contentEncoding, data.contentByte, data.contentLength, data.onDialogFlag);
                        }
                        break;
                }

            }
            catch (SipConnectionException)
            {
            }
        }

        /// <summary>
        /// Runs before the sender thread is created; it frees every slot by setting method to -1
        /// and rewinds both positions.
        /// </summary>
        private void InitQueue()
        {
            m_enQueuePos = 0;
            m_deQueuePos = 0;

            for (int i = 0; i < MAX_QUEUE_LEN; i++)
            {
                ClearMsgInfoData(ref m_msgInfoData[i]);
            }

        }


        private bool Enqueue(MsgInfoData data)
        {
            if (!m_mutex.WaitOne(MUTEX_TIMEOUT, false))
            {
                return false;
            }

            // Wrapping happens before the slot is used, not after the increment.
            if (m_enQueuePos >= MAX_QUEUE_LEN)
            {
                m_enQueuePos = 0;
            }

            // If the write slot is still occupied, the ring is full. For example, after 1024
            // enqueues with no dequeue, the position wraps to 0, slot 0 still holds method 1, and
            // the request is refused.
            if (m_msgInfoData[m_enQueuePos].method != -1)
            {
                m_mutex.ReleaseMutex();
                return false;
            }

            m_msgInfoData[m_enQueuePos].sipCon = data.sipCon;
            m_msgInfoData[m_enQueuePos].method = data.method;
            m_msgInfoData[m_enQueuePos].peerType = data.peerType;
            m_msgInfoData[m_enQueuePos].sipTargetServiceDomain = data.sipTargetServiceDomain;
            m_msgInfoData[m_enQueuePos].contentType = data.contentType;
            m_msgInfoData[m_enQueuePos].contentEncoding = data.contentEncoding;
            m_msgInfoData[m_enQueuePos].content = data.content;
            m_msgInfoData[m_enQueuePos].contentByte = data.contentByte;
            m_msgInfoData[m_enQueuePos].contentLength = data.contentLength;
            m_msgInfoData[m_enQueuePos].onDialogFlag = data.onDialogFlag;
            m_enQueuePos++;

            m_mutex.ReleaseMutex();
            return true;
        }

        private bool Dequeue(ref MsgInfoData data)
        {
            if (!m_mutex.WaitOne(MUTEX_TIMEOUT, false))
            {
                return false;
            }

            if (m_deQueuePos >= MAX_QUEUE_LEN)
            {
                m_deQueuePos = 0;
            }

            // A free slot at the read position means the queue is empty, because slots are filled
            // and freed in the same order.
            if (m_msgInfoData[m_deQueuePos].method == -1)
            {
                m_mutex.ReleaseMutex();
                return false;
            }

            data.sipCon = m_msgInfoData[m_deQueuePos].sipCon;
            data.method = m_msgInfoData[m_deQueuePos].method;
            data.peerType = m_msgInfoData[m_deQueuePos].peerType;
            data.sipTargetServiceDomain = m_msgInfoData[m_deQueuePos].sipTargetServiceDomain;
            data.contentType = m_msgInfoData[m_deQueuePos].contentType;
            data.contentEncoding = m_msgInfoData[m_deQueuePos].contentEncoding;
            data.content = m_msgInfoData[m_deQueuePos].content;
            data.contentByte = m_msgInfoData[m_deQueuePos].contentByte;
            data.contentLength = m_msgInfoData[m_deQueuePos].contentLength;
            data.onDialogFlag = m_msgInfoData[m_deQueuePos].onDialogFlag;

            // Freeing the slot lets Enqueue reuse it, and it also drops the slot's references to
            // the connection and content.
            ClearMsgInfoData(ref m_msgInfoData[m_deQueuePos]);

            m_deQueuePos++;

            m_mutex.ReleaseMutex();

            return true;
        }

        /// <summary>
        /// Only method = -1 is tested as the free marker; the other resets just blank the remaining
        /// fields.
        /// </summary>
        private void ClearMsgInfoData(ref MsgInfoData data)
        {
            data.sipCon = null;
            data.method = -1;
            data.peerType = PeerType.None;
            data.sipTargetServiceDomain = "";
            data.contentType = "";
            data.contentEncoding = "";
            data.content = "";
            data.contentByte = null;
            data.contentLength = 0;
            data.onDialogFlag = 0;
        }

    }
}
