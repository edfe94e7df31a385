/*
 * Preview screen buttons: Back returns to the previous procedure, Preview starts the
 * PreviewProcedure clock once, and Setting pushes the settings panel. While another panel is
 * pushed over it, raycasts are blocked, so its buttons ignore clicks until it resumes.
 */
using System.Singleton;
using UnityEngine.UI;
using NW.GameFacde;

public class PreviewPanelLogic : BasePanel
{
    public Button BackButton;
    public Button PreviewButton;
    public Button SetButton;

    #region 继承方法

    public override void OnInit()
    {
        base.OnInit();
        BackButton.onClick.AddListener(OnBackButton);
        PreviewButton.onClick.AddListener(OnPreviewButton);
        SetButton.onClick.AddListener(OnSetButton);
    }

    public override void OnPause()
    {
        base.OnPause();
        canvasGroup.blocksRaycasts = false;
    }

    public override void OnResume()
    {
        base.OnResume();
        canvasGroup.blocksRaycasts = true;
    }
    #endregion

    public override void SwitchLanguage(Language language)
    {
        BackButton.GetComponentInChildren<Text>().text = Singleton<LanguageSingleton>.Instance.GetValue("Back", language);
        PreviewButton.GetComponentInChildren<Text>().text = Singleton<LanguageSingleton>.Instance.GetValue("Preview", language);
        SetButton.GetComponentInChildren<Text>().text = Singleton<LanguageSingleton>.Instance.GetValue("Setting", language);
    }

    #region 自定义方法
    public void OnBackButton()
    {
        Facde.M_UI.PopPanel();
        Facde.M_Procedure.SwitchLastProcedure();
        // The entity state is cleared after the procedure switch.
        GlobalVariable.UWA_EntityState = ENUM_UWAEntityState.NULL;
    }

    public void OnPreviewButton()
    {
        // A second press while previewing is ignored, so the clock is not reset mid-run.
        if (GlobalVariable.UWA_EntityState == ENUM_UWAEntityState.Preview)
            return;
        GlobalVariable.UWA_EntityState = ENUM_UWAEntityState.Preview;
        //开启预览 
        Facde.M_Procedure.GetProcedure<PreviewProcedure>().CurTime = 0;
        Facde.M_Procedure.GetProcedure<PreviewProcedure>().IsPlay = true;
        //预览前准备一条数据以供 录制单步
        GlobalVariable.RecordUWAArray();
    }

    public void OnSetButton()
    {
        ShowSetPanel();
    }

    public void ShowSetPanel()
    {
        Facde.M_UI.PushPanel(UIPanelType.SetPanel);
    }
    #endregion
}
