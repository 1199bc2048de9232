/*
 * Sensor message codes are bit flags. Each sensor has one bit and Priority (64) is ORed in, so
 * PrioritySensor02 is 66.
 */
namespace PCApp.Forms
{
    public enum SensorMessageId : int
    {
        None = 0,       
        Sensor01 = 1, 
        Sensor02 = 2,  
        Sensor03 = 4,  
        Sensor04 = 8,  
        SensorM = 32,
        Priority = 64,
        PrioritySensor01 = (64 | 1),  
        PrioritySensor02 = (64 | 2),  
        PrioritySensor03 = (64 | 4),  
        PrioritySensor04 = (64 | 8),  
        PrioritySensorM = (64 | 32)
    }
}
