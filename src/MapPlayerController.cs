/*
 * Clicking the map sets a target that the group centre glides toward. Every frame, each party
 * figure's Rigidbody2D velocity is set along its direction from that centre with magnitude U =
 * -A/r^N + B/r^M, so the figures are pushed or pulled until they settle around the centre.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapPlayerController : MonoBehaviour, IPointerClickHandler
{
    public Transform[] MapPlayers;
    public float speed;
    public float A;
    public float B;
    public float N;
    public float M;
    private Vector3 center;
    private bool isMove;
    private Vector3 target;

    private float U;
    private float d;


    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("ClickMove");
        target = eventData.pointerCurrentRaycast.worldPosition;
        isMove = true;
    }

    void Update()
    {
        if (isMove)
        {
            // Lerping by speed*deltaTime closes a fixed fraction of the gap each frame, so the
            // centre slows near the target and snaps onto it within 0.01.
            center = Vector3.Lerp(center, target, speed * Time.deltaTime);
            if (Vector3.Distance(center, target) < 0.01f)
            {
                center = target;
                isMove = false;
            }
        }

        // Steered every frame, so the figures settle round the centre once it stops.
        SteerCenter();
    }

    void SteerCenter()
    {
        for (int i = 0; i < Config.CheerCount; i++)
        {
            Vector3 dir = MapPlayers[i].position - center;
            Vector3 forward = dir;

            forward.Normalize();//归一化，既计算它所对应的单位向量
            float length = dir.magnitude;

            U = -A / Mathf.Pow(length, N) + B / Mathf.Pow(length, M);
            MapPlayers[i].GetComponent<Rigidbody2D>().velocity =
                U * forward;
        }
    }
}
