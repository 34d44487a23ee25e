/*
 * Maps each saved setting onto the engine: antialiasing to sample counts 0, 2 or 8, shadows off or
 * on at a resolution, vsync to 0, 1 or 2, then toggles ambient occlusion in the post-processing
 * profile and reapplies the resolution through Data.
 */
using UnityEngine;

/// <summary>
/// Applies the saved graphics settings to the engine's quality settings and the main camera's
/// post-processing profile.
/// </summary>
public class ChangeGraphicsSettings : MonoBehaviour {
	public void applyGraphicsSettings(GraphicsSettings settings) {
		switch (settings.antialias) {
			case GraphicsSettings.AntialiasSetting.low: QualitySettings.antiAliasing = 0; break;
			case GraphicsSettings.AntialiasSetting.medium: QualitySettings.antiAliasing = 2; break;
			case GraphicsSettings.AntialiasSetting.high: QualitySettings.antiAliasing = 8; break;
		}
		if (settings.shadows == GraphicsSettings.ShadowSetting.off) {
			QualitySettings.shadows = ShadowQuality.Disable;
		} else {
			QualitySettings.shadows = ShadowQuality.All;
			// Resolution is the setting's distance from low, so low gives ShadowResolution.Low and
			// each step up the next level.
			QualitySettings.shadowResolution = (ShadowResolution)(settings.shadows - GraphicsSettings.ShadowSetting.low);
		}
		switch (settings.vsync) {
			case GraphicsSettings.VSyncSetting.everyFrame: QualitySettings.vSyncCount = 1; break;
			case GraphicsSettings.VSyncSetting.everySecondFrame: QualitySettings.vSyncCount = 2; break;
			case GraphicsSettings.VSyncSetting.none: QualitySettings.vSyncCount = 0; break;
		}
		Data.data().postProcessingProfile.ambientOcclusion.enabled = settings.ambientOcclusionOn;
		Data.data().setResolution();
	}
}
