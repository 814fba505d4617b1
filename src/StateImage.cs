/*
 * Reacts to hovering a status icon by checking which of three named animator states is playing.
 * Entering fills the tip text, shows the tip and swaps in the highlighted sprite; exiting hides
 * the tip and restores the plain sprite.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Tip and highlight for a status icon, chosen by the animator's current state on layer 0.
/// </summary>
public class StateImage : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    public CanvasGroup StateTip;
    public Text StateTipText;
    public Sprite CannotMove;
    public Sprite CannotMoveOutLight;
    public Sprite NoSkill;
    public Sprite NoSkillOutLight;

    private Image image;
    private Animator anim;
    private void Awake()
    {
        image = GetComponent<Image>();
        anim = GetComponent<Animator>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // States are checked in a fixed order; Stop has no highlighted sprite, so only its text
        // and tip change, and any other state leaves the tip hidden.
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Imprisonment"))
        {
            StateTipText.text = "不可移动";
            image.sprite = CannotMoveOutLight;
            StateTip.alpha = 1f;
        }
        else if(anim.GetCurrentAnimatorStateInfo(0).IsName("NoSkill"))
        {
            StateTipText.text = "不能使用攻击或陷阱技能";
            image.sprite = NoSkillOutLight;
            StateTip.alpha = 1f;
        }
        else if(anim.GetCurrentAnimatorStateInfo(0).IsName("Stop"))
        {
            StateTipText.text = "在写作业，什么都不能做！";
            StateTip.alpha = 1f;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Imprisonment"))
        {
            image.sprite = CannotMove;
        }
        else if(anim.GetCurrentAnimatorStateInfo(0).IsName("NoSkill"))
        {
            image.sprite = NoSkill;
        }
        // The tip is hidden on exit whatever the state.
        StateTip.alpha = 0f;
    }
}
