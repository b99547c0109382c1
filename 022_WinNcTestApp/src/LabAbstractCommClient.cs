/*
 * Wraps an INcClient in the base comm client with automatic updating switched off; SendSyncCheck
 * just forwards to the base.
 */
using EvvaVo;

namespace WinNcTestApp {
	public class LabAbstractCommClient : PcNcCommClient.AbstractCommClientEx {
		public LabAbstractCommClient(INcClient iNcClient) : base(iNcClient) {
			this._is_auto_update = false;
		}

		protected override ErrorCodes SendSyncCheck(byte[] main_request, out byte[] response, int minDataSize) {
			return base.SendSyncCheck(main_request, out response, minDataSize);
		}
	}
}
