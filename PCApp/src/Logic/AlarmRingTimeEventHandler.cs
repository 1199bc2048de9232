namespace PCApp.Logic
{
    /// <summary>
    /// Alarmの鳴動時間を通知します
    /// </summary>
    public delegate void AlarmRingTimeEventHandler(int connectionId, int alarmRingTime);
}
