/*
 * Makes one character portrait on the selection screen interactive. Hovering turns on an outline
 * through the portrait's own material copy and plays a sound. Clicking plays the click animation,
 * fills the info panel from CurrentInfo.Instance.chars[index] and slides that panel in. The index
 * field ties the portrait to its character entry and to its animator state name.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CharImage : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    /// <summary>
    /// Position in CurrentInfo.Instance.chars; it also builds the animator state name that is
    /// checked on click.
    /// </summary>
    [SerializeField]
    private int index;

    //人物图
    public Image charImage;

    //人物点击状态动画
    public Animator anim;

    //简介显示
    public Transform from;
    public Transform to;
    //简介信息
    public GameObject charInfo;
    public Text cheerName;
    public Text cheerHp;
    public Text cheerAttack;
    public Text cheerIntroduction;
    public Text cheerTalent;
    public Text cheerSkill;

    //描边
    private Material mMaterial;

    //动画
    public DOTweenAnimation TweenAnimStart;
    public DOTweenAnimation TweenAnimDiff;

    //开始
    void Start()
    {
        // A copy of the shared material, so the outline shows on this portrait only.
        mMaterial = charImage.material = new Material(charImage.material);
        // The outline starts off; hovering sets the property to 1 and leaving sets it back to 0.
        mMaterial.SetFloat("_EdgeDampRate", 0f);
    }

    //进入边页描边
    public void OnPointerEnter(PointerEventData eventData)
    {
        mMaterial.SetFloat("_EdgeDampRate", 1f);

        // 播放进入音效
        SoundManager.PlaySFX(SoundManager.Load("SelectEnter", Application.dataPath + "/GameFramework/Audios/SFX"), 0.3f, 1, Camera.main.transform.position);
    }
    //移出描边
    public void OnPointerExit(PointerEventData eventData)
    {
        mMaterial.SetFloat("_EdgeDampRate", 0f);
    }
    //点击播放动画显示简介
    public void OnPointerClick(PointerEventData eventData)
    {
        //播放点击音效
        SoundManager.PlaySFX(SoundManager.Load("ShowInfo", Application.dataPath + "/GameFramework/Audios/SFX"), 0.3f, 1, Camera.main.transform.position);

        //显示角色文本信息
        if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Char" + index + "Click"))
        {
            // The trigger fires only when layer 0 is not already in the click state. For example,
            // index 2 checks "Char2Click", so repeated clicks don't fire the trigger again.
            anim.SetTrigger("Click");
        }
        // The info panel is refilled on every click, so it shows the last clicked character.
        cheerName.text = CurrentInfo.Instance.chars[index].cheerName;
        cheerHp.text = "生命值:" + CurrentInfo.Instance.chars[index].maxHp;
        cheerAttack.text = "力量:" + CurrentInfo.Instance.chars[index].attack;
        cheerIntroduction.text = CurrentInfo.Instance.chars[index].introduction;
        cheerTalent.text = CurrentInfo.Instance.chars[index].talent;
        // Lists the skills in the hero's slots; an empty slot is skipped.
        cheerSkill.text = "初始技能:" 
            + string.Join(",", CurrentInfo.Instance.chars[index].skill.Where(s => !string.IsNullOrEmpty(s)).Select(s => GameManager.Instance.GetItemByName(s).Name));

        ShowInfo();
    }

    //显示简介
    private void ShowInfo()
    {
        // Activation and the two DOTween intro animations happen only while the panel is inactive,
        // that is, the first time it is shown.
        if (!charInfo.activeSelf)
        {
            charInfo.SetActive(true);
            TweenAnimStart.DOPlay();
            TweenAnimDiff.DOPlay();
        }

        // Each call restarts the slide from the start point to the end point over 0.5 seconds,
        // with snapping to whole units.
        charInfo.transform.position = from.position;
        charInfo.transform.DOMove(to.position, 0.5f,true);
    }
}
