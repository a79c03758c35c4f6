/*
 * Activates the child "US" when the native country code is "US" and the child "NonUS" otherwise,
 * so exactly one of the two is active.
 */
using com.draritec.lib;
using UnityEngine;

public class ShowHideUS : MonoBehaviour
{
	private void Start( )
	{
		bool bIsUSRegion = false;

		if( Native.GetCountryCode( ) == "US" )
		{
			bIsUSRegion = true;
		}

		ExtendGameObject.FindChild( gameObject, "US" ).SetActive( bIsUSRegion );
		ExtendGameObject.FindChild( gameObject, "NonUS" ).SetActive( !bIsUSRegion );
	}
}
