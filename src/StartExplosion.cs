/*
 * Spawns a burst of scrap sprites on Start. Each copy of pb_scrapPart gets a random sprite, scale,
 * direction and force, is parented to this object and is pushed by its Rigidbody2D. Nothing spawns
 * if scrapPartSprites is empty.
 */
using UnityEngine;

public class StartExplosion : MonoBehaviour 
{

	[SerializeField]
	private SpriteRenderer pb_scrapPart;
	public Sprite[] scrapPartSprites;

	bool canExplode = true;

	Vector2 explodeSizeRange = new Vector2( 17, 30 );
	Vector2 explodeAngleRange = new Vector2( 0, 40 );
	Vector2 explodeForceRange = new Vector2( 0.5f, 1f );

	// Use this for initialization
	void Awake () 
	{
		if( scrapPartSprites.Length == 0 )
		{
			canExplode = false;
		}
	}

	// Use this for initialization
	void Start()
	{
		if( canExplode )
		{
			Explode();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void Explode()
	{
		// The float count is compared with an int index, so a draw of 17.3 gives 18 parts (i = 0
		// to 17).
		float numberOfScrapParts = UnityEngine.Random.Range( explodeSizeRange.x, explodeSizeRange.y );

		for ( int i = 0; i < numberOfScrapParts; i++ ) 
		{
			// The angle ranges from 0 to 40 degrees and is converted to radians for Cos and Sin,
			// so parts head right and upward.
			float angle = UnityEngine.Random.Range( explodeAngleRange.x, explodeAngleRange.y ) * Mathf.Deg2Rad;
			
			// The force ranges from 900 to 1800, and the same value is reused as the torque below.
			float force = (UnityEngine.Random.Range( explodeForceRange.x, explodeForceRange.y ) * 1800);
			
			Vector2 explodeDirection = new Vector2( Mathf.Cos(angle), Mathf.Sin(angle) ) * force;


			SpriteRenderer scrapPart = Instantiate( pb_scrapPart, transform.position + Vector3.left, Quaternion.identity ) as SpriteRenderer;

			scrapPart.sortingLayerName = "Debris";

			scrapPart.transform.localScale = Vector3.one * UnityEngine.Random.Range( 0.3f, 1 );
			
			scrapPart.sprite = scrapPartSprites[UnityEngine.Random.Range( 0, scrapPartSprites.Length )];
			
			// Passing true keeps the world position set at instantiation when the part is
			// parented.
			scrapPart.transform.SetParent(transform, true);

			scrapPart.gameObject.GetComponent<Rigidbody2D>().AddForce( explodeDirection ); 
			scrapPart.gameObject.GetComponent<Rigidbody2D>().AddTorque( force );
		}
	}
}
