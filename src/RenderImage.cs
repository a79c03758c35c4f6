using UnityEngine;
using com.draritec.lib;

[ ExecuteInEditMode ]
public class RenderImage : MonoBehaviour
{
	public Shader curShader;
	private Material curMaterial;
	
	public float brightnessAmount = 1.0f;
	public float saturationAmount = 1.0f;
	public float contrastAmount = 1.0f;
	
	private Material material
	{
		get
		{
			if( curMaterial == null )
			{
				curMaterial = new Material( curShader );
				curMaterial.hideFlags = ( HideFlags.HideAndDontSave );
			}
			return curMaterial;
		}
	}
	
	void Start( ) 
	{
		//CHECK FOR FUNCTIONALITY SUPPORT
		if( !SystemInfo.supportsImageEffects ) 
		{
			enabled = false;
			return;
		}
	}
	
	//CONTROLL OVER RENDERING
	void OnRenderImage( RenderTexture sourceTexture, RenderTexture destTexture ) 
	{
		if( curShader != null ) 
		{
			//SET FLOAT TO INSPECTOR SET VALUE 
			material.SetFloat( "_BrightnessAmount", brightnessAmount );
			material.SetFloat( "_SaturationAmount", saturationAmount );
			material.SetFloat( "_ContrastAmount", contrastAmount );
			
			Graphics.Blit( sourceTexture, destTexture, material );
		} 
		else
		{
			//FALLBACK FUNCTION IF NO SHADER SET
			Graphics.Blit( sourceTexture, destTexture );
		}
	}
	
	void Update( ) 
	{
		//CLAMP IN CASE USER MESSES UP
		brightnessAmount = Mathf.Clamp( brightnessAmount, 0.0f, 1.5f );
		saturationAmount = Mathf.Clamp( saturationAmount, 0.0f, 2.0f );
		contrastAmount = Mathf.Clamp( contrastAmount, 0.0f, 5.0f );
	}
	
	//CLEAN UP IF PLAYING OR UPDATED IN SCENE VIEW
	void OnDisable( )
	{	
		if( curMaterial )
		{
			DestroyImmediate( curMaterial );
		}
	}
}
