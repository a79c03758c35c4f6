// SKELETON: signatures only, replaced by the real GameManager (issue 5).
using UnityEngine;

public class GameManager : MonoSingleton<GameManager>
{
	public InputHandler Input { get { return null; } }
	public Boost Boost { get { return null; } }
	public GameStats GameStats { get { return null; } }
	public GameRefs GameRefs { get { return null; } }
	public Camera2DFollow GameCamera { get { return null; } }
	public CameraTarget CameraTarget { get { return null; } }
	public TrumperController Trumper { get { return null; } }
	public MiniGame MiniGame { get { return null; } }
	public PoolManager PoolManager { get { return null; } }
	public PlayerController Player { get { return null; } }
	public PlayerController PlayerToTrack { get { return null; } }
	public PlayerController Timmy { get { return null; } }
	public int FlockSize { get { return 0; } }
	public Transform SheepRootTransform { get { return null; } }
	public float GapBetweenBlocks { get { return 0f; } }
	public float GapBetweenMidAirBlocks { get { return 0f; } }

	public PlayerController GetFlockMember(int nIndex) { return null; }
	public float GetGameSpeed() { return 0f; }
	public bool IsGameRunning() { return false; }
	public bool IsTrackingForward() { return true; }
	public bool IsTrackingBackward() { return false; }
	public void BeginStartSequence() { }
	public void StartGame() { }
	public bool StartBoost() { return false; }
	public void CancelDuck() { }
	public void OnJumpStarted() { }
	public void OnJumpComplete() { }
	public void OnDuckStarted() { }
	public void OnBlockBecameVisible(BlockBase block, bool bVisible) { }
	public void OnPlayerHitObstacle(Obstacle obstacle) { }
	public void OnObstacleHitTrigger(Obstacle obstacle, Collider2D collider) { }
	public void OnObstacleHitCollider(Obstacle obstacle, Collision2D collision) { }
}
