/*
 * On each release of the primary mouse button, casts a ray from the camera through the pointer. If
 * the hit collider's object has a TriggerInfo, the component plays that body part's line and
 * animation. ClickPlayAnim maps the part to the matching GetVerbalTrick fields, sets the animation
 * name on BaiDuAI and starts BaiDuAI's PlayVoice coroutine on this component.
 */
using UnityEngine;

/// <summary>
/// 触屏射线检测点击的部位，然后播放说话或动作
/// </summary>
public class MyRayCast : MonoBehaviour {

    public GetVerbalTrick getVerbalTrick;
    public Transform npc;
    public Camera mainCamer;
    public BaiDuAI baiduAI;
    private TriggerInfo triggerInfo;


    void Start() {
    }


    private void Update() {
        if (Input.GetMouseButtonUp(0)) {
            Ray ray = mainCamer.ScreenPointToRay(Input.mousePosition);//获取摄像机同屏幕上鼠标指针位置的坐标点射线
            RaycastHit hit;//射线碰撞的信息返回到这个hit变量中

            // Only the nearest collider is reported; a miss does nothing.
            if (Physics.Raycast(ray, out hit))//碰撞结果
            {
                // The line shows only in the Scene view, for a single frame.
                Debug.DrawLine(ray.origin, hit.point, Color.red);//绘制线条at which 绘制 （射线起点，射线与碰撞体的所碰污的点，绘制颜色）
                GameObject target = hit.collider.gameObject;//射线碰撞到的物体
                ClickPlayAnim(target);//判断点击部位并播放对应动作
            }
        }
    }

    /// <summary>
    /// 判断点击部位并播放对应动作
    /// </summary>
    /// <param name="target"></param>
    public void ClickPlayAnim(GameObject target) {

        // Only the hit object itself is checked, not its parents; an object without TriggerInfo is
        // ignored.
        triggerInfo = target.GetComponent<TriggerInfo>();

        if (triggerInfo != null) {
            TriggerName part = triggerInfo._triggerName;
            switch (part) {
                case TriggerName.head:
                    Debug.Log(part);
                    // Assigned before StartCoroutine, because the coroutine runs up to its first
                    // yield inside that call.
                    baiduAI.npcAnim = getVerbalTrick.TouchHeadAnim;
                    // The coroutine is tied to this component, so deactivating or destroying this
                    // GameObject stops it; until GetVerbalTrick's download is parsed, the strings
                    // are still its inspector values.
                    StartCoroutine(baiduAI.PlayVoice(getVerbalTrick.TouchHead));

                    break;
                case TriggerName.hand:
                    baiduAI.npcAnim = getVerbalTrick.TouchHandAnim;
                    StartCoroutine(baiduAI.PlayVoice(getVerbalTrick.TouchHand));

                    break;
                case TriggerName.face:
                    baiduAI.npcAnim = getVerbalTrick.TouchFaceAnim;
                    StartCoroutine(baiduAI.PlayVoice(getVerbalTrick.TouchFace));

                    break;
                case TriggerName.breast:
                    baiduAI.npcAnim = getVerbalTrick.TouchBreastAnim;
                    StartCoroutine(baiduAI.PlayVoice(getVerbalTrick.TouchBreast));

                    break;
                case TriggerName.tummy:
                    baiduAI.npcAnim = getVerbalTrick.TouchTummyAnim;
                    StartCoroutine(baiduAI.PlayVoice(getVerbalTrick.TouchTummy));

                    break;
                case TriggerName.waist:
                    baiduAI.npcAnim = getVerbalTrick.TouchTummyAnim;
                    StartCoroutine(baiduAI.PlayVoice(getVerbalTrick.TouchTummy));

                    break;
                case TriggerName.leg:
                    baiduAI.npcAnim = getVerbalTrick.TouchLegAnim;
                    StartCoroutine(baiduAI.PlayVoice(getVerbalTrick.TouchLeg));

                    break;
                case TriggerName.arm:
                    baiduAI.npcAnim = getVerbalTrick.TouchArmAnim;
                    StartCoroutine(baiduAI.PlayVoice(getVerbalTrick.TouchArm));

                    break;
                // Parts with no case here produce neither speech nor animation.
                default:
                    break;

            }
        }
    }


}
