// Stand-in for the standard assets' image-effect base class PostEffectsBase (outside library): nothing renders headless.
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
	protected bool isSupported = true;

	public virtual bool CheckResources() { return isSupported; }
	protected bool CheckSupport(bool needDepth) { return isSupported; }
	protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create) { return m2Create; }
	protected void ReportAutoDisable() { Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform."); }
}
