/*
 * Moves an enemy on the NavMesh through three states. It walks a loop of patrol points, chases the
 * player when it has line of sight inside a forward cone, and on losing sight searches near the
 * last known position for ten seconds before patrolling again. Each frame Update chooses the
 * state, announces any change through an event and an alert sound, runs that state's movement and
 * picks the matching music. It also opens doors directly ahead on a cooldown. Touching the player
 * while chasing loads the GameOver scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;

public class EnemyController : MonoBehaviour
{
    public enum State
    {
        Patrolling,
        Chasing,
        Searching
    }

    public State state;
    /// <summary>
    /// Holds the state from the end of the previous Update and is used to detect transitions.
    /// </summary>
    private State previousState;

    private NavMeshAgent navMeshAgent;

    [SerializeField] private float range;
    [SerializeField] private Transform player;
    [SerializeField] private float doorOpenCooldown = 2f;
    [SerializeField] private Transform[] patrolPoints;
    /// <summary>
    /// Refreshed every frame the player is seen; Search walks back toward it.
    /// </summary>
    private Vector3 lastKnownPlayerPosition;
    /// <summary>
    /// Seconds spent searching before the enemy returns to patrol.
    /// </summary>
    private float searchLimit = 10f;
    private int currentPatrolPointIndex;
    /// <summary>
    /// Holds the Time.time of the last door open.
    /// </summary>
    private float lastDoorOpenTime;
    private float searchTime;
    [SerializeField] private float searchRadius = 10f;
    /// <summary>
    /// Set once Search picks a random point, so it stops steering back to the last known position.
    /// </summary>
    [SerializeField] private bool isMovingToRandomPosition;

    [SerializeField] private MusicController musicController;

    private AudioSource loopingAudioSource;
    private AudioSource oneShotAudioSource;

    [SerializeField] private AudioClip enemyAudioClip;
    [SerializeField] private AudioClip enemyFound;

    private GameObject gameManager;
    private PauseMenu pauseMenu;

    [SerializeField]
    private LayerMask raycastLayerMask;

    public delegate void OnStateChange(State newState);

    public event OnStateChange onStateChange;

    private void Start()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        // The first AudioSource component loops the enemy clip and the second plays the alert
        // sound.
        AudioSource[] audioSources = GetComponents<AudioSource>();
        gameManager = GameObject.Find("GameManager");
        pauseMenu = gameManager.GetComponent<PauseMenu>();

        if (audioSources.Length > 1)
        {
            loopingAudioSource = audioSources[0];
            oneShotAudioSource = audioSources[1];
        }
        else
        {
            Debug.LogError("Este GameObject precisa de dois AudioSources");
        }

        loopingAudioSource.clip = enemyAudioClip;
        loopingAudioSource.loop = true;
        loopingAudioSource.Play();

        // With a cooldown of 2 this becomes -2, so at Time.time 0 the check 0 - (-2) >= 2 already
        // passes and the first door can open at once.
        lastDoorOpenTime = -doorOpenCooldown;

        if (patrolPoints.Length > 0)
        {
            currentPatrolPointIndex = 0;
            navMeshAgent.SetDestination(patrolPoints[currentPatrolPointIndex].position);
        }

        state = State.Patrolling;
        previousState = state;

        // Replaces any mask set in the Inspector, so sight rays only consider these three layers.
        raycastLayerMask = LayerMask.GetMask("Player", "Obstacles", "groundMask");
    }

    private void Update()
    {
        if (pauseMenu.isPaused)
        {
            return;
        }

        Vector3 directionToPlayer = player.position - transform.position;
        float distanceToPlayer = Vector3.Distance(transform.position, player.position);
        float angle = Vector3.Angle(transform.forward, directionToPlayer);
        // The sight ray starts at half the agent's height rather than at the floor.
        Vector3 raycastOrigin = transform.position + new Vector3(0, navMeshAgent.height / 2, 0);
        // Sight needs the player within range and less than 90 degrees off the enemy's forward
        // direction, which makes a 180-degree cone.
        if (angle < 90 && distanceToPlayer < range)
        {
            // The ray must reach the player before anything else, so an obstacle in between means
            // the player is not seen. Seeing the player also resets searchTime.
            if (Physics.Raycast(raycastOrigin, directionToPlayer, out RaycastHit hit, range, raycastLayerMask) && hit.transform == player)
            {
                state = State.Chasing;
                lastKnownPlayerPosition = player.position;
                searchTime = 0;
            }
            else if (state == State.Chasing)
            {
                // Losing sight moves to Searching only from Chasing; a patrolling enemy keeps
                // patrolling.
                state = State.Searching;
            }
        }
        else if (state == State.Chasing)
        {
            state = State.Searching;
        }

        if (state == State.Searching)
        {
            searchTime += Time.deltaTime;
            // Example: at 60 fps, about 600 searching frames pass before patrol resumes at the
            // point after the current index.
            if (searchTime > searchLimit)
            {
                state = State.Patrolling;
                searchTime = 0;
                navMeshAgent.autoBraking = false;
                // The modulo wraps the index, so with 4 points index 3 goes back to 0.
                currentPatrolPointIndex = (currentPatrolPointIndex + 1) % patrolPoints.Length;
                navMeshAgent.SetDestination(patrolPoints[currentPatrolPointIndex].position);
            }
        }

        // This runs before previousState is updated, so HandleStateChange can still compare
        // against the old state.
        if (state != previousState)
        {
            onStateChange?.Invoke(state);
            Debug.Log("Enemy state changed to: " + state);
            HandleStateChange();
        }

        // ChangeAudio is called every frame with the current state's source, not only on
        // transitions.
        switch (state)
        {
            case State.Patrolling:
                Patrol();
                musicController.ChangeAudio(musicController.patrolAudioSource);
                break;
            case State.Chasing:
                Chase();
                musicController.ChangeAudio(musicController.chaseAudioSource);
                break;
            case State.Searching:
                Search();
                musicController.ChangeAudio(musicController.searchAudioSource);
                break;
        }

        // Order matters: change detection first, then the state routine, then this update.
        previousState = state;

        OpenDoorAhead();
    }

    private void Patrol()
    {
        // The pathPending check keeps the index from advancing while the path to the new point is
        // still being computed. Turning autoBraking off keeps the agent from slowing at each
        // waypoint.
        if (!navMeshAgent.pathPending && navMeshAgent.remainingDistance < 0.5f)
        {
            navMeshAgent.autoBraking = false;
            currentPatrolPointIndex = (currentPatrolPointIndex + 1) % patrolPoints.Length;
            navMeshAgent.SetDestination(patrolPoints[currentPatrolPointIndex].position);
        }
    }

    private void Chase()
    {
        // Retargets the player every frame; autoBraking on lets the agent slow on arrival.
        navMeshAgent.SetDestination(player.position);
        navMeshAgent.isStopped = false;
        navMeshAgent.autoBraking = true;
    }

    private void Search()
    {
        // First phase: head for the last known position while not wandering and not yet within 0.5
        // units of the current destination.
        if (!isMovingToRandomPosition && navMeshAgent.destination != lastKnownPlayerPosition && navMeshAgent.remainingDistance > 0.5f)
        {
            navMeshAgent.SetDestination(lastKnownPlayerPosition);
        }
        else if (navMeshAgent.remainingDistance <= 0.5f)
        {
            // Makes up to 10 tries to find a NavMesh point near a random spot within searchRadius.
            // If all tries fail, the destination stays as it is and the search is retried next
            // frame.
            for (int i = 0; i < 10; i++)
            {
            Vector3 randomPosition = Random.insideUnitSphere * searchRadius + transform.position;
            if (NavMesh.SamplePosition(randomPosition, out NavMeshHit hit, searchRadius, NavMesh.AllAreas))
                {
                    navMeshAgent.SetDestination(hit.position);
                    isMovingToRandomPosition = true;
                    break;
                }
            }
        }
        else if (isMovingToRandomPosition && navMeshAgent.remainingDistance <= 0.5f)
        {
            isMovingToRandomPosition = false;
        }
    }

    void OpenDoorAhead()
    {
    // Casts 1 unit straight ahead from the enemy's pivot, with no layer mask.
    if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, 1f))
    {
        if (hit.transform.CompareTag("Door") || hit.transform.CompareTag("LockedDoor"))
        {
            // The cooldown keeps the enemy from retriggering the open every frame while it faces a
            // door.
            if (Time.time - lastDoorOpenTime >= doorOpenCooldown)
            {
                DoorController doorController = hit.transform.GetComponent<DoorController>();
                InvertedDoorController invertedDoorController = hit.transform.GetComponent<InvertedDoorController>();
                // Both controller types are checked, so a door with either component opens.
                if (doorController != null)
                {
                    doorController.OpenDoorForEnemy();
                    lastDoorOpenTime = Time.time;
                }

                if (invertedDoorController != null)
                {
                    invertedDoorController.OpenDoorForEnemy();
                    lastDoorOpenTime = Time.time;
                }
            }
        }
    }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only a trigger contact during Chasing ends the game; contact during patrol or search
        // does nothing.
        if (other.CompareTag("Player") && state == State.Chasing)
        {
                SceneManager.LoadScene("GameOver");
        }
    }

    void HandleStateChange()
    {
    // Plays the found sound only on entry into Chasing.
    if (state == State.Chasing && previousState != State.Chasing)
        {
        Debug.Log("Playing enemy found sound");
        oneShotAudioSource.PlayOneShot(enemyFound, 1f);
        }
    }
}
