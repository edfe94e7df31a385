using UnityEngine;

/// <summary>
/// Base of every panel that UIManager stacks: shown on enter, hidden on close.
/// </summary>
public class BasePanel : MonoBehaviour
{
    protected CanvasGroup canvasGroup;

    public virtual void OnInit()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public virtual void OnEnter()
    {
        gameObject.SetActive(true);
    }

    public virtual void OnPause() { }

    public virtual void OnResume() { }

    public virtual void OnClose()
    {
        gameObject.SetActive(false);
    }

    public virtual void SwitchLanguage(Language language) { }
}
