/*
 * Tests the alarm path of InterphoneLogicImple against a connected adapter. The intercom process
 * is told to raise sensor alarms or switch auto-stop, and the tests poll m_sensors and m_ringTime
 * until they match. The handlers the constructor subscribes keep those fields set to whatever
 * SensorInfoChanged and AlarmRingTimeChanged last delivered. StopAlarm is judged by whether the
 * intercom prints the stop-alarm MESSAGE. One test skips the intercom, hands MESSAGE bodies to the
 * logic's private handler by reflection and reads m_sensors at once, so it relies on the handler
 * raising SensorInfoChanged before it returns.
 */
using System;
using System.IO;
using System.Reflection;
using PCApp.Logic;
using Xunit;

namespace PCApp.Tests
{
    /// <summary>Sensor alarms from the adapter, auto-stop and stopping the alarm at the adapter.</summary>
    public class AlarmTests : IDisposable
    {
        private readonly ConnectedLogic m_adapter;
        private readonly InterphoneLogicImple m_logic;
        private readonly IntercomProcess m_intercom;
        private SensorInfo? m_sensors;
        private int? m_ringTime;

        public AlarmTests()
        {
            m_adapter = new ConnectedLogic(subscribe: logic =>
            {
                logic.SensorInfoChanged += (id, info) => m_sensors = info;
                logic.AlarmRingTimeChanged += (id, time) => m_ringTime = time;
            });
            m_logic = m_adapter.Logic;
            m_intercom = m_adapter.Intercom;
            // Holds each test back until the first reports have arrived, so m_sensors.Value cannot
            // throw for null. A ring time of -1 is what auto-stop off reports, as
            // AutoStopGivesTheRingTime also expects.
            Wait.Until(() => m_sensors != null && m_ringTime == -1, "initial alarm state");
        }

        /// <summary>Hands a MESSAGE body to the logic as the SIP stack does.</summary>
        private void Receive(string body)
        {
            // Passes connection id 0, the id StopAlarm(0) uses. If the private handler is renamed,
            // GetMethod gives null and this line throws NullReferenceException.
            typeof(InterphoneLogicImple).GetMethod("SipMessageReceivedEventHandler", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(m_logic, new object[] { 0, body });
        }

        [Fact]
        public void AlarmLightsTheSensorsAndStopAlarmTellsTheAdapter()
        {
            m_logic.StopAlarm(0);
            // The five words map in order to sensor1, sensor2, sensor3, sensor4 and sensorM, as
            // the checks below show.
            m_intercom.Send("alarm on off off off on");
            Wait.Until(() => m_sensors.Value.sensor1 && m_sensors.Value.sensorM, "sensors on");
            Assert.False(m_sensors.Value.sensor2 || m_sensors.Value.sensor3 || m_sensors.Value.sensor4);
            m_logic.StopAlarm(0);
            m_intercom.WaitFor("MESSAGE: c=stop-alarm");
            m_intercom.Send("alarm off off off off off");
            Wait.Until(() => !m_sensors.Value.sensor1 && !m_sensors.Value.sensorM, "sensors off");

            // Not alarming (before the alarm and after it ends): nothing is sent.
            m_logic.StopAlarm(0);
            // An absent message cannot be waited for, so any wrongly sent stop-alarm gets 300 ms
            // to reach the intercom before the check.
            System.Threading.Thread.Sleep(300);
            Assert.False(m_intercom.Printed("c=stop-alarm"));
        }

        [Fact]
        public void AutoStopGivesTheRingTime()
        {
            m_intercom.Send("autostop on");
            Wait.Until(() => m_ringTime == 30, "ring time 30 s");
            m_intercom.Send("autostop off");
            Wait.Until(() => m_ringTime == -1, "ring time off");
        }

        [Fact]
        public void EachSensorHasItsOwnValueAndAShortListStillAlarms()
        {
            string[] names = { "s1", "s2", "s3", "s4", "m" };
            for (int on = 0; on < names.Length; on++)
            {
                string body = "c=info p0=alarm";
                // For on = 1 this builds "c=info p0=alarm:s1:off:s2:on:s3:off:s4:off:m:off", and
                // only sensor2 is expected true.
                for (int i = 0; i < names.Length; i++) body += ":" + names[i] + ":" + (i == on ? "on" : "off");
                // Cleared so that, if no event fires, m_sensors.Value throws instead of passing on
                // the previous round's value.
                m_sensors = null;
                Receive(body);
                SensorInfo s = m_sensors.Value;
                Assert.Equal(new[] { on == 0, on == 1, on == 2, on == 3, on == 4 }, new[] { s.sensor1, s.sensor2, s.sensor3, s.sensor4, s.sensorM });
            }

            // A list that stops after the first sensor: the connection still knows it is alarming.
            Receive("c=info p0=alarm:s1:on");
            m_logic.StopAlarm(0);
            m_intercom.WaitFor("MESSAGE: c=stop-alarm");
        }

        /// <summary>
        /// xUnit creates a fresh instance for each test, so every test connects and disposes its
        /// own adapter.
        /// </summary>
        public void Dispose()
        {
            m_adapter.Dispose();
        }
    }
}
