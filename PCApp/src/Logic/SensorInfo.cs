namespace PCApp.Logic
{
    /// <summary>
    /// センサー情報の更新
    /// </summary>
    public delegate void SensorInfoEventHandler(int connectionId, SensorInfo sensorInfo);

    /// <summary>
    /// センサー情報構造体
    /// </summary>
    public struct SensorInfo
    {
        /// <summary>
        /// センサー１情報
        /// </summary>
        public bool sensor1;

        /// <summary>
        /// センサー２情報
        /// </summary>
        public bool sensor2;

        /// <summary>
        /// センサー３情報
        /// </summary>
        public bool sensor3;

        /// <summary>
        /// センサー４情報
        /// </summary>
        public bool sensor4;

        /// <summary>
        ///センサーＭ情報
        /// </summary>
        public bool sensorM;
    }
}
