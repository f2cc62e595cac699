/*
 * Drives the avatar's animation and greeting. Start requests the animator controller named by
 * npcAnimName, and when it arrives the loading indicator is hidden and a greeting line is played.
 * NPCMoveIn walks the avatar to a target with DOTween and greets again on arrival.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class NPCAnimManager : MonoBehaviour
{

    Animator npcAnimator;
    public string npcAnimName;
    public AcquireRole acq;
    public GameObject loading;
    public BaiDuAI baiduAi;
    public GetVerbalTrick getVerbalTrick;
    public Transform npcTargetPos;
    public Transform npcForward;
    public bool isChangeCloth;
    private int openAppTimes;
    void Start()
    {
        // Cached here for Play, so Play must not be called before Start.
        npcAnimator = this.gameObject.GetComponent<Animator>();
        acq.GetAnimInformation(npcAnimName, LoadAnimtion);
        
    }
    public void LoadAnimtion(RuntimeAnimatorController runtimeAnimatorController, string animName)
    {
        Animator anim = this.gameObject.GetComponent<Animator>();
        anim.runtimeAnimatorController = runtimeAnimatorController;
        loading.SetActive(false);

        OpenAppSay();
        
    }
    public IEnumerator NPCMoveIn()
    {
        transform.DOLookAt(npcTargetPos.position, 0.5f, AxisConstraint.None, null);
        // The walk animation runs for 1.5 of the 2-second move, so idle and the turn toward
        // npcForward start while the last half second of movement goes on.
        Play("zou");
        transform.DOMove(npcTargetPos.position, 2f);                
        yield return new WaitForSeconds(1.5f);
            Play("idle");
        transform.DOLookAt(npcForward.position, 0.6f, AxisConstraint.None, null);
        OpenAppSay();
    }

    public void OpenAppSay()
    {
        // A missing key reads as 0, so an unset count is treated as a first open; isChangeCloth
        // takes priority over the count.
        openAppTimes = PlayerPrefs.GetInt("openAppTimes");
            if (isChangeCloth)
            {
                StartCoroutine(baiduAi.PlayVoice(getVerbalTrick.ChangeCloth));
            }
            else if (openAppTimes <= 1)
            {
                StartCoroutine(baiduAi.PlayVoice(getVerbalTrick.FirstOpenApp));
            }
            else
            {
                StartCoroutine(baiduAi.PlayVoice(getVerbalTrick.OtherOpenApp));
            }
    }
    public void Play(string animName)
    {
      
        npcAnimator.Play(animName);
    }
}
