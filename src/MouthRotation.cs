/*
 * Every 0.01 s turns this object so its local up axis points at Player.PlayerTop. Atan2 measures
 * from +x, so subtracting 90 aligns up: a target straight above gives 90, hence rotation 0.
 */
using UnityEngine;

public class MouthRotation : MonoBehaviour {
    private GameObject Top;
    // Use this for initialization
    void Start () {
        Top = Player.PlayerTop;
        InvokeRepeating("RotateMouth", 0f, 0.01f);
    }

    void RotateMouth()
    {
        Vector3 dir = Top.transform.position - gameObject.transform.position;
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

        gameObject.transform.rotation = Quaternion.AngleAxis(angle - 90, Vector3.forward);
    }
    // Update is called once per frame
    void FixedUpdate () {

    }
}
