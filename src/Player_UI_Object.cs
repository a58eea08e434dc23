/*
 * Draws a world-space marker over a player: a team-coloured name up close and an icon at or beyond
 * m_HideDistance. It is scaled by horizontal distance to the main camera and turned to match the
 * camera's facing. SetName must run before Update does anything.
 */
using UnityEngine;

public class Player_UI_Object : MonoBehaviour
{
    public Color teamMate;
    public Color enemy;
    [Space(5)]
    public TextMesh playerName;
    public SpriteRenderer playerIcon;

    private float distance;
    [Space(5)]
    private float minSize = 1;
    private float maxSize = 3.5f;
    public float m_HideDistance = 15;
    private GameObject playerNameGameObject;

    private GameObject playerIconGameObject;
    private bool init;

    public void SetName(string _playerName, Transform _ownerTransform,bool sameTeam)
    {
        playerName.text = "[" + _playerName + "]";
        playerNameGameObject = playerName.gameObject;
        playerIconGameObject = playerIcon.gameObject;  

        playerName.color = sameTeam ? teamMate : enemy;
        playerIcon.color = sameTeam ? teamMate : enemy;

        init = true;
    }

    public void Update()
    {
        if (!init) return;

        Vector3 point = transform.position;
        point.y = 0;
        Vector3 cam = Camera.main.transform.position;
        cam.y = 0;
        // Heights are zeroed so the distance is measured across the ground only.
        distance = Vector3.Distance(point, cam);

        playerNameGameObject.SetActive(distance < m_HideDistance);
        playerIconGameObject.SetActive(distance >= m_HideDistance);

        float t = Inverselerp(distance, -1.5f, m_HideDistance);
        // Mathf.Lerp clamps t to 0..1, so the scale stays between minSize and maxSize.
        t = Mathf.Lerp(minSize, maxSize, t);
        transform.localScale = Vector3.one * t;

        transform.rotation = Quaternion.LookRotation(Camera.main.transform.forward);
    }

    private float Inverselerp(float cur, float v0, float v1)
    {
        return (cur + v0) / (v1 - v0);
    }
}
