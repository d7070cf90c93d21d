/*
 * At start, enlarges the orthographic child camera so it shows at least a fixed world width.
 * Afterwards it moves this rig with iTween between its origin and a credits position above the
 * bottom object.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager instance;
    public GameObject character;
    public GameObject bottom;

    private Camera cam;
    private float height;
    private float width;
    private float right;

    private Vector3 posCredits;
    private Animator _animator;

    void Start()
    {
        if (!instance)
        {
            instance = this;
        }
        _animator = GetComponent<Animator>();
        cam = transform.GetChild(0).GetComponent<Camera>();

        height = 2f * cam.orthographicSize;
        width = height * cam.aspect;

        Debug.Log(Camera.main.aspect);
        Debug.Log("WIDTH: " + width);
       

        // Narrow screens get a larger orthographic size. For example, with size 5 and aspect 1.5,
        // width 15 is raised to 18.08807, height becomes about 12.06 and the size about 6.03.
        if(width < 18.08807f)
        {
            width = 18.08807f;
            height = width / cam.aspect;
            cam.orthographicSize = height / 2;
        }

        float yCredits = bottom.transform.position.y + (height / 2 * .85f);
        posCredits = new Vector3(0f, yCredits, -1f);
    }

    public void ShowCredits(bool show)
    {
        if(show)
        {
            // The Animator is switched off before the move and is not switched back on when the
            // credits are hidden.
            _animator.enabled = false;
            iTween.MoveTo(this.gameObject, posCredits, 1f);
        }
        else
        {
            iTween.MoveTo(this.gameObject, Vector3.zero, 1f);
        }
    }
}
