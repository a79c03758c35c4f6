/*
 * Lazy singleton for MonoBehaviours, holding one static instance for each closed type T. Under a
 * lock, Instance returns a T already in the scene, or else creates a GameObject named "(Singleton)
 * T", adds T to it and keeps it across scene loads. After OnApplicationQuit, Instance returns
 * null. Subclasses override Destroy to run code when the object is destroyed before quitting.
 */
using UnityEngine;

public class MonoSingleton< T > : MonoBehaviour where T : MonoBehaviour
{
	private static T m_Instance = null;
	
	private static object _lock = new object();
    private static bool applicationIsQuitting = false;
    public static T Instance
    {
        get
        {
            if( applicationIsQuitting )
			{
                return null;
            }

			lock( _lock )
			{
                if( m_Instance == null )
				{
                    m_Instance = ( T )FindObjectOfType( typeof( T ) );

					// When several T exist, the first one found is returned at once and no new
					// object is created.
					if( FindObjectsOfType( typeof( T ) ).Length > 1 )
					{
						return m_Instance;
					}

                    if( m_Instance == null )
					{
						GameObject singleton = new GameObject(  );
						m_Instance = singleton.AddComponent< T >(  );
						singleton.name = "(Singleton) " + typeof( T ).ToString(  );
						
                        DontDestroyOnLoad( singleton );
                    }
                }

                return m_Instance;
            }
        }
    }
	
	void OnDestroy( )
	{
		if( !applicationIsQuitting )
		{	
			Destroy( );
		}
	}

	void OnApplicationQuit( )
	{
		applicationIsQuitting = true;
	}
	
	protected virtual void Destroy( )
	{
		
	}
}
