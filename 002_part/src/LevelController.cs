/*
 * Runs an endless scrolling level. Each fixed step, unless paused, it adds scroll speed times a
 * multiplier to the distance travelled, moves the current wave and speed period forward, and then
 * spawns, slides and recycles obstacles, intro objects and terrain chunks along a tilted scroll
 * direction. Spawnable entries hold per-type settings plus a dictionary of live instances keyed by
 * GameObject, and waves limit which spawnable indices (and -1 for owls) may spawn. Other objects
 * reach it only through the Messenger listeners registered in OnEnable. Awake must run first,
 * since it builds the pools, wave sets and scroll direction and then prepopulates the level.
 */
using UnityEngine;
using System.Collections.Generic;

//This is the main game object that controls the infinite level generation.
//The player is not a child of this object. The player is a child of PlayerSpawner.
public class LevelController : MonoBehaviour
{
    /// <summary>
    /// Per-type spawn settings edited in the inspector, plus hidden runtime state: where the last
    /// spawn happened, the random gap until the next one, a fixed x centre, a path x, the pool and
    /// the live instances.
    /// </summary>
    [System.Serializable]
    public class Spawnable
    {
        public string Name;

        public GameObject prefab = null;

        public int numToSpawnAtOnce = 0;

        /// <summary>
        /// Distance along the scroll direction where new instances appear. Prepopulation places
        /// instances at random gaps inside this distance, working back toward
        /// _spawnPrepopulateDistanceStart.
        /// </summary>
        public float spawnDistance = 0.0f;

        /// <summary>
        /// The travelled-distance gap between spawns is drawn uniformly from this range after each
        /// spawn.
        /// </summary>
        public float spawnDistanceDeltaMin = 0.0f;
        public float spawnDistanceDeltaMax = 0.0f;

        /// <summary>
        /// Half-width of the random x spread around spawnCenterX. The final x is clamped to the
        /// range -16 to 16.
        /// </summary>
        public float spawnWidth = 0.0f;

        /// <summary>
        /// Full span of random yaw in degrees, so the object turns by up to half of it either way.
        /// Values at or below float.Epsilon turn it off.
        /// </summary>
        public float randomYRotation = 0.0f;

        public float randomXSpeedMin = 0.0f;
        public float randomXSpeedMax = 0.0f;

        /// <summary>
        /// When set, each instance gets a fall speed sized so that it drops its height offset in
        /// the time it takes to scroll its spawn distance (see CalculateObjectFallSpeed).
        /// </summary>
        public bool useGravity = false;

        /// <summary>
        /// When set, the player height saved in Awake is added to the drawn offset, but only after
        /// the fall speed has been computed from the offset alone.
        /// </summary>
        public bool spawnAtPlayerHeight = false;
        public float spawnHeightOffsetMin = 0.0f;
        public float spawnHeightOffsetMax = 0.0f;

        public float spawnCenterRandomXMin = 0.0f;
        public float spawnCenterRandomXMax = 0.0f;

        [HideInInspector]
        public float nextSpawnDistanceDelta = 0.0f;
        [HideInInspector]
        public float distanceAtLastSpawn = 0.0f;
        [HideInInspector]
        public float spawnCenterX = 0.0f;
        /// <summary>
        /// When set, each spawn's x is added to lastSpawnX, so instances drift as a chain. Hitting
        /// the ±16 clamp resets the chain to 0.
        /// </summary>
        public bool SpawnInAPath = false;
        [HideInInspector]
        public float lastSpawnX = 0.0f;
        [HideInInspector]
        public GameObjectPool assetPool = null;
        /// <summary>
        /// Instances whose z is at or below this are taken out in SlideObjects and returned to the
        /// pool.
        /// </summary>
        [HideInInspector]
        public float removeDistance = -10.0f;
        /// <summary>
        /// Live instances keyed by their GameObject. Its count caps spawning at numToSpawnAtOnce,
        /// and the Messenger handlers look objects up here.
        /// </summary>
        [HideInInspector]
        public Dictionary<GameObject, Instance> list = new Dictionary<GameObject, Instance>();

        //the values can be changed at runtime without affecting the instance
        //list only contains instance values, UNLESS it is defined in the inspector. then it can't change. 
        //Spawning a new object doesn't use any of these values
        public void Initialize()
        {
            // Must run before any spawn, because SpawnObjectAtDistance fetches from this pool.
            // Awake calls it for every non-null entry.
            assetPool = new GameObjectPool(prefab);
            assetPool.Preallocate(numToSpawnAtOnce);

            //Doing fewer random calls in apply desired behaviors at runtime.
            //This makes it where each object has the same pattern of spawnWidth
            //while not restricting the center anymore.
            spawnCenterX = Random.Range(spawnCenterRandomXMin, spawnCenterRandomXMax);

            // PrepopulateObjects overwrites this again for spawnables that are valid in the first
            // wave.
            nextSpawnDistanceDelta = Random.Range(spawnDistanceDeltaMin, spawnDistanceDeltaMax);
        }

        //changing these values will not affect the prefab.
        //any changes made inside this class will only affect the single instance it belongs to.
        public class Instance
        {
            /// <summary>
            /// Per-object motion: fallSpeed is units per second downward, xSpeed is units per
            /// second sideways, and scrollSpeedMultiplier scales only this object's share of the
            /// level scroll.
            /// </summary>
            public float fallSpeed = 0.0f;
            public float xSpeed = 0.0f;
            public Transform transform = null;
            public Collider[] colliders = null;
            public bool collidersEnabled = false;

            public float scrollSpeedMultiplier = 1.0f;

            /// <summary>
            /// Records the flag and sets every cached collider to match it. With no cached
            /// colliders, only the flag changes.
            /// </summary>
            public void EnableColliders(bool enable)
            {
                collidersEnabled = enable;
                if(colliders != null)
                {
                    for(int i = 0; i < colliders.Length; i++)
                    {
                        colliders[i].enabled = enable;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A stretch of the level measured in travelled distance. Only spawnables whose index is listed
    /// spawn during it, and -1 lets owls appear.
    /// </summary>
    [System.Serializable]
    public class Wave
    {
        public string Name;
        public float length = 0.0f;
        public int[] spawnableIDs = null;

        /// <summary>
        /// Filled from spawnableIDs in Awake so that each fixed step checks set membership;
        /// duplicate IDs collapse into one.
        /// </summary>
        public HashSet<int> hashSpawnableIDs = new HashSet<int>();
    }

    public Transform _playerTransform = null;
    /// <summary>
    /// Player y at Awake, used as the base height for spawnAtPlayerHeight spawns.
    /// </summary>
    private float _playerSpawnHeight = 0.0f;

    /// <summary>
    /// Prepopulation stops once the next placement distance would be at or below this.
    /// </summary>
    public float _spawnPrepopulateDistanceStart = 40.0f;

    public Spawnable[] _spawnables = null;

    public GameObject _owlPrefab = null;
    public float _owlSpawnRate = 10.0f;
    /// <summary>
    /// Counts down in unscaled fixed time, so boosts and drag do not change how often owls appear.
    /// </summary>
    private float _owlTimeUntilSpawn;
    public float _owlSpawnDistance = 40.0f;

    /// <summary>
    /// Product of the boost profile and the banking drag, recomputed each step by ProcessBoost. It
    /// scales scrolling, travelled distance, period timing and the ground texture.
    /// </summary>
    private float _scrollSpeedMultiplier = 1.0f;

    public Wave[] _waveDefinitions = null;
    /// <summary>
    /// Wave index to return to after the last wave. Awake clamps it to the last valid index.
    /// </summary>
    public int _waveLoopbackPoint = 0;
    private int _curWave = 0;
    private float _distanceIntoCurrentWave = 0.0f;

    /// <summary>
    /// Base speed in units per second. It grows by _scrollSpeedIncrementPerPeriod each time
    /// _timeSinceLastPeriodChange passes _periodLength.
    /// </summary>
    private float _scrollSpeed = 0.0f;
    public float _initialScrollSpeed = 12.0f;
    public float _scrollSpeedIncrementPerPeriod = 2.0f;
    /// <summary>
    /// Multiplier reduction at full banking. For example, 0.5 with banking -1 takes 0.5 off the
    /// multiplier.
    /// </summary>
    public float _scrollSpeedDragFactorMaxDelta;
    public float _periodLength = 30.0f;
    private float _timeSinceLastPeriodChange = 0.0f;
    private int _curPeriod = 1;

    /// <summary>
    /// Live terrain chunks mapped to their transforms. Keys come from GetComponent on each spawned
    /// object.
    /// </summary>
    private Dictionary<TerrainChunk, Transform> _terrainChunks = new Dictionary<TerrainChunk, Transform>();

    public TerrainSet[] _terrainSets = null;
    /// <summary>
    /// Sequence of indices into _terrainSets. After every chunk spawn the index advances and wraps,
    /// so {0,2} alternates between sets 0 and 2. When the array is empty, the set stays at
    /// _terrainSetCurrent.
    /// </summary>
    public int[] _terrainSetOrder = null;
    private int _terrainSetCurrent = 0;
    private int _terrainSetOrderIndex = 0;
    /// <summary>
    /// Chunks keep being added until the far edge of the terrain reaches this distance.
    /// </summary>
    public float _terrainSpawnDistance = 200.0f;

    /// <summary>
    /// Returned as the difficulty level by OnGetDifficultyLevel.
    /// </summary>
    private int _terrainChunksSpawned = 0;

    public GameObject[] _introObjects = null;
    /// <summary>
    /// Not assigned in this class, so SlideObjects destroys intro and dashing objects instead of
    /// pooling them.
    /// </summary>
    private GameObjectPool _introObjectPool = null;
    public float _introObjectRemoveDistance = -10.0f;
    /// <summary>
    /// Holds scene intro objects and owls handed over by OnOwlDash. These slide with the level but
    /// are never spawned here.
    /// </summary>
    private Dictionary<GameObject, Spawnable.Instance> _introObjectList = new Dictionary<GameObject, Spawnable.Instance>();

    public float _scrollAngle = 10.0f;
    /// <summary>
    /// Unit vector (0, -sin, cos) of _scrollAngle; for 10 degrees it is about (0, -0.174, 0.985).
    /// Objects spawn along it and move against it each step.
    /// </summary>
    private Vector3 _scrollDirection = Vector3.zero;

    private float _distanceTraveled = 0.0f;

    private bool _paused = true;
    private bool _scrollingPaused = false;  //pause the scrolling of the world, but not the spawning
    private Vector2 _groundTextureOffset = Vector2.zero;
    public MeshRenderer _groundMesh = null;
    private float _slidingGroundScalar = 0.0f;

    /// <summary>
    /// Screen sleep setting saved in Awake and restored whenever the world is paused.
    /// </summary>
    private int _screenSleepTimeout = 0;

    /// <summary>
    /// Boost state: total and remaining seconds, the ramp length in seconds at each end, and the
    /// peak multiplier.
    /// </summary>
    private float _boostTimeRemaining = 0.0f;
    private float _boostTimeDuration = 0.0f;
    private float _boostTimeRamp = 0.25f;
    private float _boostAmount = 3.0f;

    void Awake()
    {
        for (int i = 0; i < _spawnables.Length; i++)
        {
            if (_spawnables[i] != null) _spawnables[i].Initialize();
        }

        // Scene intro objects are wrapped as still instances so that SlideObjects carries them off
        // with the level. The array is cleared afterwards, leaving the dictionary as the only
        // holder, and a duplicate entry would make Add throw.
        for(int i = 0; i < _introObjects.Length; i++)
        {
            if(null != _introObjects[i])
            {
                Spawnable.Instance instance = new Spawnable.Instance();
                instance.fallSpeed = 0.0f;
                instance.xSpeed = 0.0f;
                instance.scrollSpeedMultiplier = 1.0f;
                instance.transform = _introObjects[i].transform;
                instance.colliders = _introObjects[i].GetComponentsInChildren<Collider>();

                _introObjectList.Add(_introObjects[i], instance);
            }
        }
        _introObjects = null;

        for(int i = 0; i < _waveDefinitions.Length; i++)
        {
            for(int j = 0; j < _waveDefinitions[i].spawnableIDs.Length; j++)
            {
                _waveDefinitions[i].hashSpawnableIDs.Add(_waveDefinitions[i].spawnableIDs[j]);
            }
        }

        if(null != _playerTransform)
        {
            _playerSpawnHeight = _playerTransform.position.y;
        }

        _scrollSpeed = _initialScrollSpeed;
        _timeSinceLastPeriodChange = 0.0f;

        _owlTimeUntilSpawn = _owlSpawnRate;

        // Keeps the wave wrap from indexing past the end. With no waves this becomes -1, but wave
        // logic is then skipped because _curWave 0 is not below a length of 0.
        _waveLoopbackPoint = Mathf.Min(_waveLoopbackPoint, _waveDefinitions.Length - 1);

        // Saves the device sleep setting so OnPauseWorld can restore it, then keeps the screen on
        // during play.
        _screenSleepTimeout = Screen.sleepTimeout;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // The ground texture offset moves by tiling-per-200 units for each unit scrolled. For
        // example, a y tiling of 10 gives 0.05, which keeps the texture in step with a 200-unit
        // plane.
        float groundLength = 200.0f;

        //slide the ground texture faster if we're scaling up the ground plane
        _slidingGroundScalar = (null != _groundMesh) ? (_groundMesh.material.GetTextureScale("_MainTex").y / groundLength) : 1.0f;

        // Converts degrees to radians for Mathf.Sin and Mathf.Cos.
        float angleRadians = (_scrollAngle / 180.0f) * Mathf.PI;
        float sinResult = Mathf.Sin(angleRadians);
        float cosResult = Mathf.Cos(angleRadians);

        _scrollDirection.y = -sinResult;
        _scrollDirection.z = cosResult;

        // Tilts this object about x by the same angle so that its children line up with the scroll
        // path.
        transform.rotation = Quaternion.AngleAxis(_scrollAngle, Vector3.right);

        // Must come last, because prepopulation uses the scroll direction, pools and wave sets
        // built above.
        PrepopulateObjects();
    }

    /// <summary>
    /// Fills the first _terrainSpawnDistance with terrain and places each wave-valid spawnable
    /// before the world starts moving.
    /// </summary>
    private void PrepopulateObjects()
    {
        //prepopulate the terrain
        if(_terrainSets.Length > _terrainSetCurrent)
        {
            // Chunks are laid end to end from 0, and the set can change after each one. For
            // example, 50-long chunks with a limit of 200 go at 0, 50, 100, 150 and 200, because
            // the loop runs while the distance is at or below the limit.
            float curSpawnDistance = 0.0f;

            while(curSpawnDistance <= _terrainSpawnDistance)
            {
                TerrainSet thisSet = _terrainSets[_terrainSetCurrent];
                if(thisSet.chunks.Length > 0)
                {
                    TerrainChunk chunk = thisSet.chunks[Random.Range(0, thisSet.chunks.Length)];
                    if(null != chunk)
                    {
                        Vector3 position = new Vector3(0.0f, curSpawnDistance * _scrollDirection.y, curSpawnDistance * _scrollDirection.z);

                        GameObject spawnedChunk = GameObjectPoolManager.Instantiate(chunk.gameObject, position, Quaternion.identity);

                        _terrainChunks.Add(spawnedChunk.GetComponent<TerrainChunk>(), spawnedChunk.transform);
                        _terrainChunksSpawned++;

                        if(_terrainSetOrder.Length > 0)
                        {
                            _terrainSetOrderIndex = (_terrainSetOrderIndex + 1) % _terrainSetOrder.Length;
                            _terrainSetCurrent = _terrainSetOrder[_terrainSetOrderIndex];
                        }

                        curSpawnDistance += chunk.GetLength();
                    }
                }
                else
                {
                    Debug.LogError("Got a Terrain Set without any chunks in it... aborting...");
                    break;
                }
            }
        }

        for (int i = 0; i < _spawnables.Length; i++)
        {
            if (false == IsSpawnableValidForCurrentWave(i))
            {
                continue;
            }

            Spawnable spawnable = _spawnables[i];
            if (spawnable != null)
            {
                // Places instances from just inside spawnDistance back toward the player, one
                // random gap apart. For example, spawnDistance 100, gaps of 20 and start 40 place
                // instances at 80 and 60; 40 is not above 40, so placement stops there. At most
                // numToSpawnAtOnce are placed.
                float curSpawnDistance = spawnable.spawnDistance - Random.Range(spawnable.spawnDistanceDeltaMin, spawnable.spawnDistanceDeltaMax);

                for (int j = 0; curSpawnDistance > _spawnPrepopulateDistanceStart && j < spawnable.numToSpawnAtOnce; j++)
                {
                    SpawnObjectAtDistance(ref spawnable, curSpawnDistance);

                    curSpawnDistance -= Random.Range(spawnable.spawnDistanceDeltaMin, spawnable.spawnDistanceDeltaMax);
                }

                // Resets so that CheckObjectSpawn measures the next gap from a travelled distance
                // of 0.
                spawnable.distanceAtLastSpawn = 0.0f;
                spawnable.nextSpawnDistanceDelta = Random.Range(spawnable.spawnDistanceDeltaMin, spawnable.spawnDistanceDeltaMax);
            }
        }

        // Keeps the world paused until some listener broadcasts PauseWorld false.
        bool pause = true;
        Messenger<bool>.BroadcastToAllListeners("PauseWorld", ref pause);
    }

    void OnEnable()
    {
        // Each listener is registered against this gameObject, and OnDisable removes the same set,
        // so the two lists must stay matched.
        Messenger<float>.AddListener(gameObject, "GetDistanceTraveled", OnGetDistanceTraveled);
        Messenger<bool>.AddListener(gameObject, "PauseWorld", OnPauseWorld);
        Messenger<GameObject>.AddListener(gameObject, "RemoveLevelObject", OnRemoveLevelObject);
        Messenger<GameObject, float>.AddListener(gameObject, "SetLevelObjectScrollSpeed", OnSetLevelObjectScrollSpeed);
        Messenger<GameObject, float>.AddListener(gameObject, "SetLevelObjectFallSpeed", OnSetLevelObjectFallSpeed);
        Messenger<GameObject, float>.AddListener(gameObject, "OwlDash", OnOwlDash);
        Messenger<float, float>.AddListener(gameObject, "Boost", OnBoost);
        Messenger<float>.AddListener(gameObject, "GetScrollSpeed", OnGetScrollSpeed);
        Messenger<int>.AddListener(gameObject, "GetDifficultyLevel", OnGetDifficultyLevel);

        Messenger<bool>.AddListener(gameObject, "PauseScrolling", OnPauseScrolling);
    }

    void OnDisable()
    {
        Messenger<float>.RemoveListener(gameObject, "GetDistanceTraveled", OnGetDistanceTraveled);
        Messenger<bool>.RemoveListener(gameObject, "PauseWorld", OnPauseWorld);
        Messenger<GameObject>.RemoveListener(gameObject, "RemoveLevelObject", OnRemoveLevelObject);
        Messenger<GameObject, float>.RemoveListener(gameObject, "SetLevelObjectScrollSpeed", OnSetLevelObjectScrollSpeed);
        Messenger<GameObject, float>.RemoveListener(gameObject, "SetLevelObjectFallSpeed", OnSetLevelObjectFallSpeed);
        Messenger<GameObject, float>.RemoveListener(gameObject, "OwlDash", OnOwlDash);
        Messenger<float, float>.RemoveListener(gameObject, "Boost", OnBoost);
        Messenger<float>.RemoveListener(gameObject, "GetScrollSpeed", OnGetScrollSpeed);
        Messenger<int>.RemoveListener(gameObject, "GetDifficultyLevel", OnGetDifficultyLevel);

        Messenger<bool>.RemoveListener(gameObject, "PauseScrolling", OnPauseScrolling);
    }

    //stop spawning new stuff.  the world isn't scrolling yet.
    void OnPauseWorld(ref bool pauseWorld)
    {
        // Acts only on a change. Unpausing keeps the screen awake, and pausing restores the sleep
        // setting saved in Awake.
        if(_paused != pauseWorld)
        {
            _paused = pauseWorld;
            if(false == _paused)
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
            else
            {
                Screen.sleepTimeout = _screenSleepTimeout;
            }
        }
    }

    //dive bombing the player.  the player dodged the obstacles so remove it from the level controller but don't destroy it.
    //make it kinematic so the external controller makes it scroll at the same speed as the level.
    void OnRemoveLevelObject(ref GameObject obj)
    {
        // Searches spawnables in order and stops at the first whose list held the object. Objects
        // that were not spawned from any spawnable, such as intro objects, are ignored.
        for(int i = 0; i < _spawnables.Length; i++)
        {
            Spawnable spawnable = _spawnables[i];
            if(spawnable != null)
            {
                bool removed = spawnable.list.Remove(obj);
                if(true == removed)
                {
                    spawnable.assetPool.Return(obj);    //in case it's used later
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Changes only this object's scroll share in SlideObjects. Objects outside every spawnable
    /// list, including intro objects, are not found.
    /// </summary>
    void OnSetLevelObjectScrollSpeed(ref GameObject obj, ref float speed)
    {
        for(int i = 0; i < _spawnables.Length; i++)
        {
            Spawnable spawnable = _spawnables[i];
            if(spawnable != null)
            {
                Spawnable.Instance instance;
                if(true == spawnable.list.TryGetValue(obj, out instance))
                {
                    instance.scrollSpeedMultiplier = speed;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Replaces the fall speed outright. Later speed changes rescale it only when the owning
    /// spawnable has useGravity set.
    /// </summary>
    void OnSetLevelObjectFallSpeed(ref GameObject obj, ref float speed)
    {
        for (int i = 0; i < _spawnables.Length; i++)
        {
            Spawnable spawnable = _spawnables[i];
            if (spawnable != null)
            {
                Spawnable.Instance instance;
                if (true == spawnable.list.TryGetValue(obj, out instance))
                {
                    instance.fallSpeed = speed;
                    break;
                }
            }
        }
    }

    void FixedUpdate ()
    {
        if(_paused || _scrollingPaused)
        {
            return;
        }

        // Distance this step, for example 0.02 s × 12 × 1 = 0.24 units. It uses the multiplier
        // from the previous step, since ProcessBoost runs later.
        float distanceToTravel = Time.fixedDeltaTime * _scrollSpeed * _scrollSpeedMultiplier;
        _distanceTraveled += distanceToTravel;
        _distanceIntoCurrentWave += distanceToTravel;
        
        if(null != _waveDefinitions && _waveDefinitions.Length > _curWave)
        {
            // Any distance past the wave length is dropped by resetting to 0. After the last wave,
            // play jumps to _waveLoopbackPoint.
            if(_distanceIntoCurrentWave > _waveDefinitions[_curWave].length)
            {
                //move onto the next wave
                _distanceIntoCurrentWave = 0;
                _curWave++;
                if(_curWave >= _waveDefinitions.Length)
                {
                    _curWave = _waveLoopbackPoint;
                }
            }
        }

        // The period timer runs on multiplier-scaled time, so boosts shorten periods. Subtracting
        // the length rather than zeroing keeps any overshoot.
        _timeSinceLastPeriodChange += Time.fixedDeltaTime * _scrollSpeedMultiplier;
        if(_timeSinceLastPeriodChange > _periodLength)
        {
            _timeSinceLastPeriodChange -= _periodLength;
            // Fall speeds are rescaled by the new-to-old speed ratio before _scrollSpeed changes.
            // For example, going from 12 to 14 scales them by 14/12.
            UpdateObjectFallSpeeds(_scrollSpeed * _scrollSpeedMultiplier, (_scrollSpeed + _scrollSpeedIncrementPerPeriod) * _scrollSpeedMultiplier);

            //only update the scroll speed after updating the fall speeds to preserve the old one
            _scrollSpeed += _scrollSpeedIncrementPerPeriod;

            //send out that the scroll speed has changed
            SendScrollSpeedChangeNotification();

            _curPeriod++;
        }

        ProcessBoost();

        ProcessOwls();

        // Spawning is limited by the wave, but sliding runs for every spawnable, so objects from
        // earlier waves still scroll off and get recycled.
        for (int i = 0; i < _spawnables.Length; i++)
        {
            Spawnable spawnable = _spawnables[i];
            if (null != spawnable)
            {
                if(true == IsSpawnableValidForCurrentWave(i))
                {
                    CheckObjectSpawn(ref spawnable);
                }
                SlideObjects(ref spawnable.list, ref spawnable.removeDistance, ref spawnable.assetPool);
            }
        }

        if(_introObjectList.Count > 0)
        {
            SlideObjects(ref _introObjectList, ref _introObjectRemoveDistance, ref _introObjectPool);
        }

        // Uses the multiplier as updated by ProcessBoost this step.
        _groundTextureOffset.y -= _slidingGroundScalar * Time.fixedDeltaTime * _scrollSpeed * _scrollSpeedMultiplier;
        if(null != _groundMesh)
            _groundMesh.material.SetTextureOffset("_MainTex", _groundTextureOffset);

        SlideTerrain();
    }

    /// <summary>
    /// With no waves, or _curWave out of range, every spawnable is allowed. Otherwise its index
    /// must be in the current wave's set.
    /// </summary>
    private bool IsSpawnableValidForCurrentWave(int spawnableIndex)
    {
        if(null == _waveDefinitions || _curWave >= _waveDefinitions.Length)
        {
            return true;
        }

        return _waveDefinitions[_curWave].hashSpawnableIDs.Contains(spawnableIndex);
    }

    /// <summary>
    /// ID -1 in a wave stands for owls, because they are not in _spawnables.
    /// </summary>
    private bool IsOwlValidForCurrentWave()
    {
        if(null == _waveDefinitions || _curWave >= _waveDefinitions.Length)
        {
            return true;
        }

        return _waveDefinitions[_curWave].hashSpawnableIDs.Contains(-1);
    }

    private void SpawnObjectAtDistance(ref Spawnable s, float spawnDistance)
    {
        Spawnable.Instance instance = new Spawnable.Instance();

        float spawnHeightOffset = Random.Range(s.spawnHeightOffsetMin, s.spawnHeightOffsetMax);

        // Computed from the offset before the player height is added, so the object falls by its
        // offset only.
        instance.fallSpeed = s.useGravity ? CalculateObjectFallSpeed(spawnDistance, spawnHeightOffset) : 0.0f;
    
        if (s.spawnAtPlayerHeight)
        {
            //relative height offset
            spawnHeightOffset += _playerSpawnHeight;
        }

        // Position is spawnDistance along the scroll direction, plus a random x within
        // ±spawnWidth, plus the height offset, plus spawnCenterX. For example, width 4, a random
        // draw of -3 and centre 2 give x = -1.
        instance.xSpeed = Random.Range(s.randomXSpeedMin, s.randomXSpeedMax);

        //spawn the new object
        Vector3 position = (spawnDistance * _scrollDirection) + (Vector3.right * Random.Range(-s.spawnWidth, s.spawnWidth)) + (Vector3.up * spawnHeightOffset);
        position.x += s.spawnCenterX;   //all objects spawned have the same amount of x offset.  plus /minus spawn with
        
        if (s.SpawnInAPath)
        {
            // In path mode the new x builds on the previous one, so a run of draws walks the chain
            // sideways.
            position.x += s.lastSpawnX;
                
            s.lastSpawnX = position.x;
        }

        // Clamps to the ±16 band and restarts any path chain from 0.
        if (position.x < -16.0f)
        {
            position.x = -16.0f;
            s.lastSpawnX = 0.0f;    //could possibly look weird
        }
        else if (position.x > 16.0f)
        {
            position.x = 16.0f;
            s.lastSpawnX = 0.0f;    //could possibly look weird
        }

        // The object comes from the spawnable's pool at the computed position.
        GameObject obj = s.assetPool.Fetch(position, Quaternion.identity);
        instance.transform = obj.transform;

        if(s.randomYRotation > float.Epsilon)    //useful for obstacles we want to be 'dodgable'
        {
            instance.transform.Rotate(0, Random.Range(-s.randomYRotation * 0.5f, s.randomYRotation * 0.5f), 0);
        }

        // Colliders are cached once so EnableColliders can toggle them later without another
        // search.
        instance.colliders = obj.GetComponentsInChildren<Collider>();

        s.list.Add(obj, instance);
    }

    private void CheckObjectSpawn(ref Spawnable s)
    {
        // Spawns at most one instance per step, and only while under the cap and after travelling
        // further than the random gap. For example, with the last spawn at 100 and a gap of 15,
        // the next spawn comes once the distance passes 115.
        if (s.list.Count < s.numToSpawnAtOnce && (_distanceTraveled - s.distanceAtLastSpawn) > s.nextSpawnDistanceDelta)
        {
            //spawn it
            SpawnObjectAtDistance(ref s, s.spawnDistance);

            //update the last distance at spawn point
            s.distanceAtLastSpawn = _distanceTraveled;

            s.nextSpawnDistanceDelta = Random.Range(s.spawnDistanceDeltaMin, s.spawnDistanceDeltaMax);
        }
    }

    /// <summary>
    /// Moves every instance against the scroll direction by the level speed times its own
    /// multiplier, then applies fall and sideways drift. Removals wait for a second list because a
    /// Dictionary cannot change during foreach.
    /// </summary>
    private void SlideObjects(ref Dictionary<GameObject, Spawnable.Instance> list, ref float removeDistance, ref GameObjectPool assetPool)
    {
        bool objectFine;
        List<GameObject> removeList = null;
        foreach(KeyValuePair<GameObject, Spawnable.Instance> entry in list)
        {
            GameObject obj = entry.Key;
            Spawnable.Instance instance = entry.Value;

            objectFine = false;

            // Keys whose object was destroyed elsewhere compare equal to null under Unity's
            // equality, so they are collected for removal without being moved.
            if(null != obj)
            {
                Vector3 position = instance.transform.position;
                position -= Time.fixedDeltaTime * _scrollDirection * _scrollSpeed * _scrollSpeedMultiplier * instance.scrollSpeedMultiplier;
                position.y -= Time.fixedDeltaTime * instance.fallSpeed;
                position.x += Time.fixedDeltaTime * instance.xSpeed;

                instance.transform.position = position;

                // Only z decides removal. An object far out in x or y stays until it passes behind
                // removeDistance.
                if (position.z > removeDistance)
                {   //still in range, keep it
                    objectFine = true;
                }
            }

            if(false == objectFine)
            {   //remove us from the list so we can recycle the memory
                if(null == removeList)
                {
                    removeList = new List<GameObject>();
                }
                removeList.Add(obj);
            }
        }

        if(null != removeList)
        {
            foreach(GameObject obj in removeList)
            {
                list.Remove(obj);
                if(null != obj)
                {
                    // With a pool, objects are recycled; without one, they are destroyed.
                    if(null != assetPool)
                    {
                        assetPool.Return(obj);
                    }
                    else
                    {
                        Object.Destroy(obj);
                    }
                }
            }
        }
    }

    private void SlideTerrain()
    {
        //slide all chunks if there are any chunks.
        TerrainChunk removeChunk = null;
        // Far edge of the terrain ahead, treating each chunk's position as its centre. It starts
        // at 0, so with no chunks left the refill begins at half a chunk.
        float maxEndOfTerrainPos = 0.0f;
        foreach (KeyValuePair<TerrainChunk, Transform> entry in _terrainChunks)
        {
            TerrainChunk thisChunk = entry.Key;
            Transform chunkTransform = entry.Value;

            Vector3 tgtPosition = chunkTransform.position;
            tgtPosition -= Time.fixedDeltaTime * _scrollDirection * _scrollSpeed * _scrollSpeedMultiplier;

            // A chunk is removed once its z is one full length behind 0. Only one chunk is removed
            // per step; if several qualify, the last one seen wins.
            if (tgtPosition.z <= -thisChunk.GetLength())
            {
                removeChunk = thisChunk;
            }
            else
            {
                float endOfTerrainPos = tgtPosition.z + (thisChunk.GetLength() * 0.5f);
                if (maxEndOfTerrainPos < endOfTerrainPos)
                {
                    maxEndOfTerrainPos = endOfTerrainPos;
                }
            }

            chunkTransform.position = tgtPosition;
        }

        if (null != removeChunk)
        {
            _terrainChunks.Remove(removeChunk);
            GameObjectPoolManager.Destroy(removeChunk.gameObject);
        }

        if(_terrainSets.Length > _terrainSetCurrent)
        {
            TerrainSet curTerrain = _terrainSets[_terrainSetCurrent];
            if(curTerrain.chunks.Length > 0)
            {
                TerrainChunk nextChunk = curTerrain.chunks[Random.Range(0, curTerrain.chunks.Length)];

                //add additional chunks if the maximum scale of chunks will not be in range.
                if(maxEndOfTerrainPos <= (_terrainSpawnDistance - (nextChunk.GetLength() * 0.5f)))
                {
                    // At most one chunk is added per step, so that its near edge meets the current
                    // far edge. For example, a far edge of 170 with a 50-long chunk and a limit of
                    // 200 passes the check (170 ≤ 175) and spawns at 195.
                    float spawnDistance = maxEndOfTerrainPos + (nextChunk.GetLength() * 0.5f);
                    Vector3 position = new Vector3(0.0f, spawnDistance * _scrollDirection.y, spawnDistance * _scrollDirection.z);

                    GameObject newObj = GameObjectPoolManager.Instantiate(nextChunk.gameObject, position, Quaternion.identity);

                    _terrainChunks.Add(newObj.GetComponent<TerrainChunk>(), newObj.transform);
                    _terrainChunksSpawned++;

                    if(_terrainSetOrder.Length > 0)
                    {
                        _terrainSetOrderIndex = (_terrainSetOrderIndex + 1) % _terrainSetOrder.Length;
                        _terrainSetCurrent = _terrainSetOrder[_terrainSetOrderIndex];
                    }
                }
            }
        }
    }

    private void OnGetDistanceTraveled(ref float DistanceTraveled)
    {
        DistanceTraveled = _distanceTraveled;
    }
    
    //Initial Height * scrollSpeed / DistanceForObjectToFlythrough. 
    private float CalculateObjectFallSpeed(float spawnDistance, float heightToFall)
    {
        // For example, speed 12, height 5 and distance 60 give 1 unit per second, so the object
        // falls 5 units in the 5 seconds it takes to scroll 60.
        return _scrollSpeed * _scrollSpeedMultiplier * heightToFall / spawnDistance;
    }

    private void UpdateObjectFallSpeeds(float prevScrollSpeed, float newScrollSpeed)
    {
        // Ratio of the new to the old effective speed. When the old speed is about zero, the new
        // speed itself is used as the factor. For example, going from 12 to 36 triples every
        // gravity fall speed.
        float scrollingChangeFactor = (prevScrollSpeed > float.Epsilon) ? (newScrollSpeed / prevScrollSpeed) : newScrollSpeed;

        for (int i = 0; i < _spawnables.Length; i++)
        {
            Spawnable s = _spawnables[i];
            if (null != s)
            {
                if (true == s.useGravity)
                {
                    foreach (KeyValuePair<GameObject, Spawnable.Instance> entry in s.list)
                    {
                        Spawnable.Instance instance = entry.Value;
                        instance.fallSpeed *= scrollingChangeFactor;
                    }
                }
            }
        }
    }

    private void ProcessOwls()
    {
        // While an owl is not allowed in the current wave the timer stays negative, so an owl
        // appears on the first step of a wave that allows one.
        _owlTimeUntilSpawn -= Time.fixedDeltaTime;
        if(_owlTimeUntilSpawn < 0.0f)
        {
            if (true == IsOwlValidForCurrentWave())
            {
                _owlTimeUntilSpawn = _owlSpawnRate;

                //use current player position for spawn height as a relative height offset
                Vector3 playerPosition = Vector3.zero;
                // playerPosition stays zero unless a listener writes it.
                Messenger<Vector3>.BroadcastToAllListeners("GetPlayerPosition", ref playerPosition);

                // Owls are placed at _owlSpawnDistance along the scroll direction, lined up with
                // the player's x and y, and created with Object.Instantiate rather than a pool.
                Object.Instantiate(_owlPrefab, (_scrollDirection * _owlSpawnDistance) + (Vector3.right * playerPosition.x) + (Vector3.up * playerPosition.y), Quaternion.identity);
            }
        }
    }

    //need to move the owl across the screen to its dive position before it actually dives
    private void OnOwlDash(ref GameObject obj, ref float speed)
    {
        // The owl joins the intro list so that it slides with the level at its own speed share. It
        // must not already be listed, because Dictionary.Add rejects duplicate keys.
        if(null != obj)
        {
            Spawnable.Instance instance = new Spawnable.Instance();

            instance.fallSpeed = 0.0f;
            instance.scrollSpeedMultiplier = speed;
            instance.transform = obj.transform;
            instance.colliders = obj.GetComponentsInChildren<Collider>();

            _introObjectList.Add(obj, instance);
        }
    }

    private void ProcessBoost()
    {
        float multiplier = 1.0f;

        // Boost profile: for example, amount 3, duration 2 and ramp 0.25 ease from 1 to 3 over the
        // first 0.25 s, hold at 3, ease back to 1 over the last 0.25 s, and then reset.
        if(_boostTimeRemaining > float.Epsilon)
        {
            _boostTimeRemaining -= Time.fixedDeltaTime;
            if(_boostTimeRemaining <= float.Epsilon)
            {
                _boostTimeRemaining = _boostTimeDuration = 0.0f;
                multiplier = 1.0f;
            }
            else if(_boostTimeRemaining <= _boostTimeRamp)
            {
                multiplier = Mathf.SmoothStep(_boostAmount, 1.0f, 1.0f - (_boostTimeRemaining / _boostTimeRamp));
            }
            else if((_boostTimeDuration - _boostTimeRemaining) <= _boostTimeRamp)
            {
                multiplier = Mathf.SmoothStep(1.0f, _boostAmount, (_boostTimeDuration - _boostTimeRemaining) / _boostTimeRamp);
            }
            else
            {
                multiplier = _boostAmount;
            }
        }

        //support decelleration by subtracting the drag number factored against the banking
        float banking = 0.0f;
        // banking stays 0 unless a listener writes it, which means no drag.
        Messenger<float>.BroadcastToAllListeners("GetBankingNormalized", ref banking);

        // The absolute value makes banking either way slow the level by the same amount.
        float speedAdjust = Mathf.Abs(banking * _scrollSpeedDragFactorMaxDelta);
        multiplier -= speedAdjust;

        // Only a real change rescales fall speeds, from the old to the new effective speed, and
        // notifies listeners.
        if(false == Utilities.AreFloatsEqual(_scrollSpeedMultiplier, multiplier))
        {
            UpdateObjectFallSpeeds(_scrollSpeed * _scrollSpeedMultiplier, _scrollSpeed * multiplier);
            _scrollSpeedMultiplier = multiplier;

            SendScrollSpeedChangeNotification();
        }
    }

    //this is only used for dash powerups
    private void OnBoost(ref float amount, ref float duration)
    {
        // Restarts the boost from its full duration, replacing any boost already under way.
        _boostTimeRemaining = _boostTimeDuration = duration;
        _boostAmount = amount;
    }

    private void OnGetScrollSpeed(ref float speed)
    {
        // Reports 0 while scrolling is paused, matching SendScrollSpeedChangeNotification.
        speed = _scrollingPaused == true ? 0.0f : _scrollSpeed * _scrollSpeedMultiplier;
    }

    private void OnGetDifficultyLevel(ref int difficulty)
    {
        // Difficulty is the total count of terrain chunks spawned, including prepopulated ones.
        difficulty = _terrainChunksSpawned;
    }

    private void OnPauseScrolling(ref bool pause)
    {
        // Acts only on a change. Spawning and period logic also stop while scrolling is paused,
        // because FixedUpdate returns early.
        if(_scrollingPaused != pause)
        {
            _scrollingPaused = pause;
            SendScrollSpeedChangeNotification();
        }
    }

    private void SendScrollSpeedChangeNotification()
    {
        // Listeners receive the effective speed, or 0 while scrolling is paused.
        float scrollSpeed = (_scrollingPaused == true) ? 0.0f : (_scrollSpeed * _scrollSpeedMultiplier);
        Messenger<float>.BroadcastToAllListeners("ScrollSpeedChanged", ref scrollSpeed);
    }
}
