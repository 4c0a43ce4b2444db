/*
 * Finds the UI camera, toolbar, menu and stage-clear panel among its children on Awake. When Init
 * is given the game manager, it initialises every IUIObject beneath it and then wires the button
 * callbacks. The toolbar arrows and close button call straight into the manager. The select, home
 * and mail actions are routed to the stage-clear panel's handlers, so the menu and the clear
 * screen share one scene-change path. Init must follow Awake, because SetEvent reads the
 * properties Awake fills.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace UI
{
    public class UIManager : MonoBehaviour
    {
        #region Field

        [SerializeField]
        private Transform upobj_parent;

        [SerializeField]
        private bool isfps;
        #endregion

        #region Property

        public Transform GetUpobjParent { get { return upobj_parent; } }
        public UICamera GetUICamera { get; private set; }
        public UIToolBar ToolBar { get; private set; }
        public UIMenu GetMenu { get; private set; }
        public UIStageClear GetStageClear { get; private set; }
        #endregion

        #region Unity API

        /// <summary>
        /// Each lookup runs only while its property is still null; a missing child leaves that
        /// property null.
        /// </summary>
        private void Awake()
        {
            if (GetUICamera == null)
            {
                GetUICamera = transform.GetComponentInChildren<UICamera>();
            }

            if (ToolBar == null)
            {
                ToolBar = transform.GetComponentInChildren<UIToolBar>();
            }
            if (GetMenu == null)
            {
                GetMenu = transform.GetComponentInChildren<UIMenu>();
            }
            if (GetStageClear == null)
            {
                GetStageClear = transform.GetComponentInChildren<UIStageClear>();
            }
        }

        #endregion

        #region Public Method

        public void Init(BaseGameManager manager)
        {
            // Passing true includes inactive children, so hidden panels such as the menu are
            // initialised too.
            List<IUIObject> obj_list = transform.GetComponentsInChildren<IUIObject>(true).ToList();

            obj_list.ForEach(item =>
            {
                item.Init(manager);
            });

            // Runs after every Init, so buttons are wired only once all objects hold the manager.
            SetEvent(manager);
        }

        #endregion

        #region Private Method

        private void SetEvent(BaseGameManager manager)
        {
            if (ToolBar != null)
            {
                ToolBar.Bottombar.LeftArrow.SetEvent(manager.StageLeftMove);
                ToolBar.Bottombar.RightArrow.SetEvent(manager.StageRightMove);
                ToolBar.Bottombar.UpClose.SetEvent(manager.UpScreenClose);
                // This branch also dereferences GetStageClear, so a scene with a toolbar needs a
                // stage-clear panel among the children as well.
                ToolBar.Topbar.Select.SetEvent(GetStageClear.OnSelect);
            }
            if (GetMenu != null)
            {
                GetMenu.SetHomeEvent(GetStageClear.OnHome);
                GetMenu.SetSelectEvent(GetStageClear.OnSelect);
                // Back gets an empty handler, so the back event fired by MenuClose_NoSE does
                // nothing further.
                GetMenu.SetBackEvent(() => { });
                GetMenu.SetMailEvent(GetStageClear.OnMail);
            }
        }

        #endregion
    }
}
