/*
 * Applies one full-screen effect (plain, night or flux) to the camera and feeds brightness and
 * levels correction into its shaders, storing the chosen effect and the brightness in
 * PlayerPrefs2. Awake sets the static instance, builds one material per shader, pushes the current
 * levels correction and the stored brightness into all three, and then applies the stored effect.
 * The static methods all act through that instance, so none of them may run before Awake has. The
 * chosen material goes to the OnRenderImageEffect component, which is enabled in every case,
 * including None.
 */
using UnityEngine;

[RequireComponent(typeof(OnRenderImageEffect))]
public class CameraPostProcessing : MonoBehaviour
{
	public enum PostProcessingEffect
	{
		None,
		FluxMode,
		NightMode
	}

	public static CameraPostProcessing instance;
	public OnRenderImageEffect onRenderImageEffect;
	private Material nightShaderMat;
	private Material fluxShaderMat;
	private Material normalShaderMat;
	/// <summary>
	/// Kept only in memory, unlike brightness, so Awake always starts from this field's value of 0.
	/// </summary>
	private float levelsCorrection = 0f;

	private void Awake()
	{
		instance = this;

		normalShaderMat = new Material(Shader.Find("PostProcessing/NormalMode"));
		nightShaderMat = new Material(Shader.Find("PostProcessing/NightMode"));
		fluxShaderMat = new Material(Shader.Find("PostProcessing/FluxMode"));
		fluxShaderMat.SetColor("_FluxColor", new Color(249f / 255f, 211f / 255f, 171f / 255f));

		SetLevelsCorrection(levelsCorrection);

		SetBrightness(GetBrightness());

		SetEffect(GetActiveEffect());
	}

	public static PostProcessingEffect GetActiveEffect()
	{
		// Any stored string other than "night" or "flux", including a missing key, falls back to
		// None.
		string effectName = PlayerPrefs2.GetString("PostProcessingEffect", "none");
		switch (effectName)
		{
			case "night":
				return PostProcessingEffect.NightMode;
			case "flux":
				return PostProcessingEffect.FluxMode;
			default:
				return PostProcessingEffect.None;
		}
	}

	public static void SetEffect(PostProcessingEffect effect)
	{
		// The name is written before the material is swapped, so the choice persists even if
		// applying it throws.
		PlayerPrefs2.SetString("PostProcessingEffect", GetNameOfEffect(effect));
		switch (effect)
		{
			case PostProcessingEffect.FluxMode:
				instance.onRenderImageEffect.enabled = true;
				instance.onRenderImageEffect.SetMaterial(instance.fluxShaderMat);
				break;
			case PostProcessingEffect.NightMode:
				instance.onRenderImageEffect.enabled = true;
				instance.onRenderImageEffect.SetMaterial(instance.nightShaderMat);
				break;
			// None still renders through the normal material rather than disabling the component.
			default:
				instance.onRenderImageEffect.enabled = true;
				instance.onRenderImageEffect.SetMaterial(instance.normalShaderMat);
				break;
		}
	}

	public static void SetLevelsCorrection(float correction)
	{
		instance.levelsCorrection = correction;
		// Written to all three materials so switching effects later keeps the same correction.
		instance.fluxShaderMat.SetFloat("_LevelsCorrection", correction);			
		instance.nightShaderMat.SetFloat("_LevelsCorrection", correction);			
		instance.normalShaderMat.SetFloat("_LevelsCorrection", correction);
	}

	public static void SetBrightness(float brightness)
	{
		PlayerPrefs2.SetFloat("Brightness", brightness);
		instance.fluxShaderMat.SetFloat("_Brightness", brightness);
		instance.nightShaderMat.SetFloat("_Brightness", brightness);
		instance.normalShaderMat.SetFloat("_Brightness", brightness);
		//reset texture to update
		SetEffect(GetActiveEffect());
	}

	private static float GetBrightness()
	{
		return PlayerPrefs2.GetFloat("Brightness", 1f);
	}

	/// <summary>
	/// Must stay the inverse of the string mapping in GetActiveEffect, or a saved effect would
	/// reload as None.
	/// </summary>
	private static string GetNameOfEffect(PostProcessingEffect effect)
	{
		if (effect == PostProcessingEffect.NightMode)
			return "night";
		else if (effect == PostProcessingEffect.FluxMode)
			return "flux";
		return "none";
	}
}
