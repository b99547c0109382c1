/*
 * Channel state codes stored as uint. Values 0 to 16 form one contiguous run, while DRV_CMHS_ERROR
 * and the three stop and resume codes sit apart at 1313 to 1316.
 */
namespace EvvaVo {
    public enum drv_channel_MHS : uint {
        
        DRV_CMHS_INIT = 0,
        
        DRV_CMHS_RESET = 1,
        
        DRV_CMHS_READY = 2,
        
        DRV_CMHS_START = 3,
        
        DRV_CMHS_RUN = 4,
        
        DRV_CMHS_DELAY = 5,
        
        DRV_CMHS_WAIT_M_CMD = 6,
        
        DRV_CMHS_WAIT_MOTION = 7,
        
        DRV_CMHS_WAIT_MOTION_EX = 8,
        
        DRV_CMHS_WAIT_CMD_TIME = 9,
        
        DRV_CMHS_REPEAT_CUR_CMD = 10,
        
        DRV_CMHS_WAIT_PROBE_STOP = 11,
        
        DRV_CMHS_WAIT_PROBE_CLEAR = 12,
        
        DRV_CMHS_WAIT_PROBE_HANDLING = 13,
        
        DRV_CMHS_END_PROBE_HANDLING = 14,
        
        DRV_CMHS_FINISH_MOTION_EX = 15,
        
        DRV_CMHS_WAIT_M_CMD_DIRECT_MOTION = 16,
        
        /// <summary>
        /// A new member placed after 16 without a value would take 17, while one placed after 1316
        /// would take 1317.
        /// </summary>
        DRV_CMHS_ERROR = 1313,
        
        DRV_CMHS_ENDSWITCH_STOP = 1314,
        
        DRV_CMHS_WAIT_RESUME_MOTION = 1315,
        
        DRV_CMHS_MOTION_STOP = 1316,
    }
}
