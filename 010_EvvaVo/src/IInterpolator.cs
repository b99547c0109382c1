/*
 * Contract between an interpolator and its host. The host passes an IInterpolSupport to Init.
 * Through it the interpolator reads translated commands, checks output buffer room before
 * AddOutData and reports errors.
 */
using System;

namespace EvvaVo
{
	public interface IInterpolSupport
	{
		ErrorCodes GetTransData(out TransIpoCommand transCommand);
		ErrorCodes SetTransData(TransIpoCommand transCommand);
		ErrorCodes ClearTransDataReadyFlag();
		ErrorCodes GetOutBufferState(out UInt32 freeSize, out UInt32 maxDataSize, out Boolean canAddData);
		ErrorCodes AddOutData(Byte[] data);

		void OnError(EwiTypes type, System.Int32 errNum, System.String errText, IpoCMD_Filepos filepos);

		ErrorCodes GetTransDataAndClearDataReadyFlag(out TransIpoCommand transCommand);
	}

    public interface IInterpolator
    {
		ErrorCodes Init(IInterpolSupport iInterpolSupport);
		void Destroy();

        ErrorCodes Run(UInt32 work_time_ms);
        void Reset();
        void Start();
        InterpolStates State
        {
            get;
            set;
        }
    }
}
