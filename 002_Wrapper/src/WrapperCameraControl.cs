/*
 * Wraps a native camera-control object held by raw pointer, exposing its calls with plain int
 * arguments and results. Every instance method first checks the pointer and, when it is null,
 * returns 0 (or -1 for stream status) or does nothing. Disposal runs through Dispose(bool), which
 * calls ReleaseCamera when disposing.
 */
using System;
using CameraControl;

namespace Wrapper
{
	public unsafe partial class WrapperCameraControl : IDisposable
	{
		/// <summary>
		/// Null means no native object is attached; each instance method guards on it.
		/// </summary>
		private CamFuncClass* m_camcon;

		private void spcleaner() { Dispose(); }

		public int Initialize()
		{
			if (m_camcon == null) return 0;
			return m_camcon->Initialize();
		}

		public int GetDecoderCount(int DecodeType)
		{
			if (m_camcon == null) return 0;
			return m_camcon->GetDecoderCount((enumCodingType)DecodeType);
		}

		public void InitializeDriver(int number)
		{
			if (m_camcon != null) m_camcon->InitializeDriver(number);
		}

		public void InitializeStreaming(int width, int height, int fps)
		{
			if (m_camcon != null) m_camcon->InitializeStreaming(width, height, fps);
		}

		public void StopStream()
		{
			if (m_camcon != null) m_camcon->StopStream();
		}

		public int GetStreamStatus()
		{
			// Returns -1 here, not the 0 other getters use, when no native object is set.
			if (m_camcon == null) return -1;
			return m_camcon->GetStreamStatus();
		}

		public void InitializeCameraCtrl(ENUM_CAMERACONTROL vid_cameracontrol, int IsEnabled)
		{
			bool bEnabled;
			// Any nonzero value enables, so 2 or -1 both become true.
			if(IsEnabled == 0) bEnabled = false;
			else bEnabled = true;
			
			if (m_camcon != null) m_camcon->InitializeCameraCtrl((CameraControl.ENUM_CAMERACONTROL)vid_cameracontrol, bEnabled);
			
		}
	
		public int UpdateCameraCtrl(ENUM_CAMERACONTROL vid_cameracontrol, int value, int isAuto, 
							 int capability, int min, int max)
		{			
			if (m_camcon == null) return 0;
			// The native bool maps to 1 or 0, so 0 also covers the null-pointer case.
			return m_camcon->UpdateCameraCtrl((CameraControl.ENUM_CAMERACONTROL)vid_cameracontrol, value, isAuto, capability, min, max) ? 1 : 0;
		}

		public static void ClearDevice()
		{
			// Static, so it runs without an instance and without the pointer check.
			CamFuncClass.ClearDevice();
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				ReleaseCamera();
			}
			else
			{
				spcleaner();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Called after Dispose(true) so the finalizer path is not taken again for this object.
			GC.SuppressFinalize(this);
		}
	}
}
