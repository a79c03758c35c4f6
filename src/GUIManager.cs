/*
 * Owns the game's menu prefabs and their live instances: LoadInMenu instantiates a menu once and
 * keeps its handler, ShowMenu and HideMenu toggle that instance's GameObject, and RemoveMenu
 * destroys it and clears the handler. m_loadedMenus records which menus are instantiated, so
 * repeated loads are ignored. Loading start, ingame or gameover also rewires the corner buttons
 * through the handler taken from m_CornerMenu in Awake, so Awake must run before any load.
 * LoadScene adds scenes on top of the current one, mapping an ESceneId to a scene name through
 * m_SceneIdStats.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIManager : MonoSingleton<GUIManager>
{
    /// <summary>
    /// Identifies each menu; corner means the scene's own corner-button object, which LoadInMenu
    /// and RemoveMenu have no case for, so loading it only records it in m_loadedMenus.
    /// </summary>
    public enum Menus
    {
        corner,
        start,
        ingame,
        gameover,
        help,
        trailer,
		parentgate,
    }

    private Camera m_GUICamera;

    [SerializeField]
    private GameObject m_CornerMenu;

    [SerializeField]
    private GameObject m_StartMenu;

    [SerializeField]
    private GameObject m_IngameMenu;

    [SerializeField]
    private GameObject m_GameOverMenu;

    [SerializeField]
    private GameObject m_HelpMenu;

    [SerializeField]
    private GameObject m_TrailerMenu;

	[SerializeField]
	private GameObject m_ParentGateMenu;

    /// <summary>
    /// Lookup asset that LoadScene uses to turn an ESceneId into a scene name; if it is unset,
    /// LoadScene logs an error and loads nothing.
    /// </summary>
    [SerializeField]
    private SceneIdStats m_SceneIdStats;
    private Handler_CornerButtons handlerCorners;

    private Handler_IngameMenu handlerInGame;
    private Handler_StartMenu handlerStart;
    private Handler_GameOverMenu handlerGameOver;
    private Handler_HelpMenu handlerHelp;
    private Handler_PauseMenu handlerTrailer;
	private Handler_ParentGateMenu handlerParentGate;

    /// <summary>
    /// Menus instantiated and not yet removed; each value appears at most once because LoadInMenu
    /// returns early on a duplicate.
    /// </summary>
    private List<Menus> m_loadedMenus = new List<Menus>();

    /// <summary>
    /// Only tested for null here: while any callback is set, every RemoveMenu call ends by loading
    /// the parent-gate menu.
    /// </summary>
    public Action onParentGatePassed;

    public Camera GUICamera { get { return m_GUICamera; } }

    public Handler_StartMenu HandlerStart { get { return handlerStart; } }
    public Handler_GameOverMenu HandlerGameOver { get { return handlerGameOver; } }
    public Handler_IngameMenu HandlerInGame { get { return handlerInGame; } }
    public Handler_HelpMenu HandlerHelp { get { return handlerHelp; } }
	public Handler_ParentGateMenu HandlerParentGate { get { return handlerParentGate; } }

    /// <summary>
    /// Requires an object tagged GuiCamera, else reading its Camera throws; handlerCorners comes
    /// from the corner menu assigned in the inspector, not from an instantiated copy.
    /// </summary>
    private void Awake()
    {
        GameObject cam = GameObject.FindGameObjectWithTag("GuiCamera");
        handlerCorners = m_CornerMenu.GetComponent<Handler_CornerButtons>();
        m_GUICamera = cam.GetComponent<Camera>();
    }

    // Use this for initialization
    private void Start()
    {

    }

    public void LoadInMenu(Menus m)
    {
        // A second load of the same menu does nothing, so it never creates two copies or replaces
        // the stored handler.
        if (m_loadedMenus.Contains(m))
        {
            
            return;
        }

        m_loadedMenus.Add(m);

        // Each case instantiates its prefab with no parent and keeps its handler; only start,
        // ingame and gameover also pass their handler to the corner buttons, which rebinds all
        // three buttons.
        switch (m)
        {
            case Menus.start:
                GameObject startMenu = (GameObject)Instantiate(m_StartMenu);
                handlerStart = startMenu.GetComponent<Handler_StartMenu>();
                handlerCorners.SetupCornerButtons(handlerStart);
                break;
            case Menus.ingame:
                GameObject inGameMenu = (GameObject)Instantiate(m_IngameMenu);
                handlerInGame = inGameMenu.GetComponent<Handler_IngameMenu>();
                handlerCorners.SetupCornerButtons(handlerInGame);
                break;
            case Menus.gameover:
                GameObject gameOverMenu = (GameObject)Instantiate(m_GameOverMenu);
                handlerGameOver = gameOverMenu.GetComponent<Handler_GameOverMenu>();
                handlerCorners.SetupCornerButtons(handlerGameOver);
                break;
            case Menus.help:
                GameObject helpMenu = (GameObject)Instantiate(m_HelpMenu);
                handlerHelp = helpMenu.GetComponent<Handler_HelpMenu>();
                break;
            case Menus.trailer:
                GameObject trailerMenu = (GameObject)Instantiate(m_TrailerMenu);
                handlerTrailer = trailerMenu.GetComponent<Handler_PauseMenu>();
                break;
			case Menus.parentgate:
				GameObject parentGateMenu = (GameObject)Instantiate(m_ParentGateMenu);
				handlerParentGate = parentGateMenu.GetComponent<Handler_ParentGateMenu>();
				break;
        }
    }

    /// <summary>
    /// In each case the handler is used to destroy the instance before the field is nulled, so
    /// ShowMenu later skips it; removing a menu that was never loaded skips the switch but still
    /// runs the steps after it.
    /// </summary>
    public void RemoveMenu(Menus m)
    {
        if (m_loadedMenus.Contains(m))
        {
            m_loadedMenus.Remove(m);
            switch (m)
            {
                case Menus.start:
                    // The start menu is torn down through its own DestroyMenu instead of a direct
                    // Destroy.
                    handlerStart.DestroyMenu();
                    handlerStart = null;
                    break;
                case Menus.ingame:
                    Destroy(handlerInGame.gameObject);
                    handlerInGame = null;
                    break;
                case Menus.gameover:
                    Destroy(handlerGameOver.gameObject);
                    handlerGameOver = null;
                    break;
                case Menus.help:
                    Destroy(handlerHelp.gameObject);
                    handlerHelp = null;
                    break;
                case Menus.trailer:
                    Destroy(handlerTrailer.gameObject);
                    handlerTrailer = null;
                    break;
				case Menus.parentgate:
					Destroy(handlerParentGate.gameObject);
					handlerParentGate = null;
					break;
            }
        }

        // Forces a full garbage collection on every call, whether or not a menu was removed.
        System.GC.Collect();

        // Example: with a callback set, removing parentgate takes it out of m_loadedMenus and then
        // at once instantiates a fresh parent-gate menu.
        if (onParentGatePassed != null)
            this.LoadInMenu(Menus.parentgate);
    }

    public void ShowMenu(Menus m)
    {
        ShowMenu (m, true);
    }

    public void HideMenu(Menus m)
    {
        ShowMenu (m, false);
    }

    /// <summary>
    /// A menu that is not loaded has a null handler and is skipped; trailer has no show or hide
    /// behaviour here.
    /// </summary>
    private void ShowMenu(Menus m, bool bShow)
    {
        switch (m)
        {
            case Menus.corner:
                if (handlerCorners != null)
                    handlerCorners.gameObject.SetActive(bShow);
                break;
            case Menus.start:
                if (handlerStart != null)
                    handlerStart.gameObject.SetActive(bShow);
                break;
            case Menus.ingame:
                if (handlerInGame != null)
                    handlerInGame.gameObject.SetActive(bShow);
                break;
            case Menus.gameover:
                if (handlerGameOver != null)
                    handlerGameOver.gameObject.SetActive(bShow);
                break;
            case Menus.help:
                if (handlerHelp != null)
                    handlerHelp.gameObject.SetActive(bShow);
                break;
			case Menus.parentgate:
				if (handlerParentGate != null)
					handlerParentGate.gameObject.SetActive(bShow);
				break;
            case Menus.trailer:
                break;
        }

        //Show menu's corner buttons when it needs to
        if (bShow)
        {
            // Showing corner, start, gameover or parentgate also shows the corner buttons, reached
            // through the singleton instance rather than handlerCorners.
            if (m != Menus.help && m != Menus.ingame && m != Menus.trailer)
            {
                MonoSingleton<Handler_CornerButtons>.Instance.ShowButtons();
            }
        }
    }


    /// <summary>
    /// Coroutine, so it runs only when started with StartCoroutine: after 1 s it requests the HUD
    /// scene, waits 3 s more, then activates the first child of the object tagged HUDRoot, which
    /// throws if that object does not exist by then.
    /// </summary>
    IEnumerator LoadHud()
    {
        yield return new WaitForSeconds(1.0f);

        LoadScene( ESceneId.HUD );

        yield return new WaitForSeconds(3.0f);

        GameObject go = GameObject.FindGameObjectWithTag("HUDRoot");
        go.transform.GetChild(0).gameObject.SetActive(true);
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void LoadScene(ESceneId eSceneId)
    {
        if(m_SceneIdStats == null)
        {
            Debug.LogError("Scene Id Stats not hooked up, check inspector!");
            return;
        }

        string strSceneName = m_SceneIdStats.GetSceneNameFromId(eSceneId);
        if(strSceneName == null)
        {
            Debug.LogError("Unable to get valid scene name from ID. Check scriptable object!");
            return;
        }
        // Additive loading keeps the scenes already open, and the call returns before the new
        // scene has finished loading.
        Application.LoadLevelAdditiveAsync( strSceneName );
    }
}
