/*
 * Moves a character sprite along waypoints taken from QueueController. JumpNext, Allowed and
 * Denied add targets to a queue, and while State is Moving each frame eases the position toward
 * the current target, dequeuing the next one once within StopingDistance. Initialize must run
 * before those methods, because Start does not create the queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterController : MonoBehaviour
{

    public CharState State;
    public float StopingDistance;
    public float MoveSmooth;
    public bool IsMonster;

    private int _targetWaypoint;
    private Transform _transform;
    private SpriteRenderer _spriteRenderer;
    private Animator _animator;

    private Queue<Transform> targets;
    private Transform target;

	// Use this for initialization
	void Start () {
        _transform = GetComponent<Transform>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _animator = GetComponent<Animator>();
	}

    public void Initialize()
    {
        _transform = GetComponent<Transform>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _animator = GetComponent<Animator>();
        targets = new Queue<Transform>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        switch(State)
        {
            case CharState.Moving:
                DoMoveLogic();
                break; 
        }
	}

    private void DoMoveLogic()
    {
        // A target is replaced only once reached. The last one stays as the target after the queue
        // empties, so the character keeps settling on it.
        if (target == null || Vector2.Distance(target.position, _transform.position) <= StopingDistance)
        {
            if (targets.Count > 0)
            {
                target = targets.Dequeue();
            }
        }

        if (target == null)
            return;

        // Eases by a fraction of the remaining distance each frame: MoveSmooth 5 at 0.02 s per
        // frame covers 10% of the gap. The Vector2 result sets z to 0.
        _transform.position = Vector2.Lerp(_transform.position, target.position, MoveSmooth * Time.deltaTime);
    }

    public void JumpNext()
    {
        // Queues the next WaypointStepSize waypoints and advances _targetWaypoint by that many, so
        // successive jumps continue along QueueController.Waypoints.
        for (int i = 0; i < QueueController.Instance.WaypointStepSize; i++)
        {
            targets.Enqueue(QueueController.Instance.Waypoints[_targetWaypoint]);
            _targetWaypoint++;
        }

        _animator.SetTrigger("Jump");
        State = CharState.Moving;
    }

    /// <summary>
    /// Unlike JumpNext, this does not set State, so the queued path is followed only when the
    /// character is already Moving.
    /// </summary>
    public void Allowed()
    {
        foreach (Transform target in QueueController.Instance.AlowedWaypoints)
        {
            targets.Enqueue(target);
        }

        _animator.SetTrigger("Jump");
    }

    void OnBecameInvisible()
    {
        Destroy(gameObject);
    }

    public void Denied()
    {
        foreach(Transform target in QueueController.Instance.DeniedWaypoints)
        {
            targets.Enqueue(target);
        }

        _animator.SetTrigger("Jump");
        StartCoroutine(DestroyAfterTime());
    }

    private IEnumerator DestroyAfterTime()
    {
        yield return new WaitForSeconds(3f);
        Destroy(this.gameObject);
    }

    void OnTriggerEnter2D (Collider2D collider)
    {
        if(collider.tag == "Ground")
        {
            _animator.SetTrigger("Landing");
        }
    }
}
