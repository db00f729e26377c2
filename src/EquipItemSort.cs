/*
 * Runs a collapsible sort-and-filter dock. The docking icon toggles it open or shut, and each sort
 * or filter button closes it before asking UIManager to reorder or filter the item list. isOpen
 * tracks the dock's state, and a single TweenPosition, created on the first open, slides the
 * buttons in and back out.
 */
using UnityEngine;

public class EquipItemSort : MonoBehaviour
{
    public UIButtonColor dockingIcon;
    public GameObject sortButtonObject;
    public UIImageButton rareSortBtn;
    public UIImageButton shopFilterBtn;
    public UIImageButton haveFilterBtn;
    public UIImageButton allFilterBtn;

    private TweenPosition dockingTp;
    private bool isOpen;

    void Awake()
    {
        // Each button is optional, and an unassigned one simply gets no handler.
        if ( dockingIcon != null )
        {
            UIEventListener.Get( dockingIcon.gameObject ).onClick += OnDockingIconClick;
        }
        if ( rareSortBtn != null )
        {
            UIEventListener.Get( rareSortBtn.gameObject ).onClick += OnRareSortBtnClick;
        }
        if ( shopFilterBtn != null )
        {
            UIEventListener.Get( shopFilterBtn.gameObject ).onClick += OnShopFilterBtnClick;
        }
        if ( haveFilterBtn != null )
        {
            UIEventListener.Get( haveFilterBtn.gameObject ).onClick += OnHaveFilterBtnClick;
        }
        if ( allFilterBtn != null )
        {
            UIEventListener.Get( allFilterBtn.gameObject ).onClick += OnAllFilterBtnClick;
        }

        isOpen = false;
    }

    void Start()
    {
    }

    void Update()
    {

    }

    void OnDockingIconClick( GameObject go )
    {
        if ( isOpen == false )
        {
            OpenSortDock();
        }
        else
        {
            CloseSortDock();
        }
    }

    void OnRareSortBtnClick( GameObject go )
    {
        CloseSortDock();
        UIManager.Instance.RareSortToItemList();
    }

    void OnShopFilterBtnClick( GameObject go )
    {
        CloseSortDock();
        UIManager.Instance.ShopFilterToItemList();
    }

    void OnHaveFilterBtnClick( GameObject go )
    {
        CloseSortDock();
        UIManager.Instance.HaveFilterToItemList();
    }

    void OnAllFilterBtnClick( GameObject go )
    {
        CloseSortDock();
        UIManager.Instance.AllFilterToItemList();
    }


    public void OpenSortDock()
    {
        // The icon is flipped 180 degrees to show the open state, even when sortButtonObject is
        // missing.
        dockingIcon.transform.localRotation = Quaternion.Euler( new Vector3( 0.0f, 0.0f, 180.0f ) );

        // Without the button object, isOpen stays false, so the next icon click tries to open the
        // dock again.
        if ( sortButtonObject == null )
            return;

        if ( dockingTp == null )
        {
            // Begin starts from the object's current local position, so that spot is where
            // PlayReverse later returns it. The tween moves the object to local zero in 0.2
            // seconds.
            dockingTp = TweenPosition.Begin( sortButtonObject, 0.2f, Vector3.zero );
        }
        else
        {
            dockingTp.PlayForward();
        }

        isOpen = true;
    }

    public void CloseSortDock()
    {
        dockingIcon.transform.localRotation = Quaternion.Euler( Vector3.zero );

        // Before the first open there is no tween, so closing only resets the icon rotation.
        if ( dockingTp != null )
        {
            dockingTp.PlayReverse();
        }

        isOpen = false;
    }
}
