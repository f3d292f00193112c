using CameraControl;

namespace Wrapper
{
	/// <summary>
	/// The native object's life and the calls that pass strings or references to it. Like the
	/// other members, each one does nothing once the native object is released.
	/// </summary>
	public unsafe partial class WrapperCameraControl
	{
		private const int FormatLength = 64;

		public WrapperCameraControl()
		{
			m_camcon = CamFuncClass.Create();
		}

		public void ReleaseCamera()
		{
			if (m_camcon == null) return;
			m_camcon->StopStream();
			CamFuncClass.Delete(m_camcon);
			m_camcon = null;
		}

		public string GetDecoderFormat(int DecodeType, int index)
		{
			if (m_camcon == null) return string.Empty;
			sbyte* format = stackalloc sbyte[FormatLength];
			if (!m_camcon->GetDecoderFormat((enumCodingType)DecodeType, index, format, FormatLength)) return string.Empty;
			return new string(format);
		}

		public void GetCameraCtrl(ENUM_CAMERACONTROL vid_cameracontrol, ref int value, ref int isAuto)
		{
			if (m_camcon == null) return;
			fixed (int* pValue = &value, pIsAuto = &isAuto)
			{
				m_camcon->GetCameraCtrl((CameraControl.ENUM_CAMERACONTROL)vid_cameracontrol, pValue, pIsAuto);
			}
		}

		public void StartStream(string url, string appName, string user, string password)
		{
			if (m_camcon == null) return;
			fixed (char* pUrl = url, pAppName = appName, pUser = user, pPassword = password)
			{
				m_camcon->StartStream(pUrl, pAppName, pUser, pPassword);
			}
		}

		public void WriteErrorImage(string appName, int errCode, string errTitle, string errDetail)
		{
			if (m_camcon == null) return;
			fixed (char* pAppName = appName, pTitle = errTitle, pDetail = errDetail)
			{
				m_camcon->WriteErrorImage(pAppName, errCode, pTitle, pDetail);
			}
		}
	}
}
