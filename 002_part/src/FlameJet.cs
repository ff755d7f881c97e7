/*
 * Emits pooled flame particles from this object's position while emission is on. Spawns come at
 * random intervals, each with the emit velocity plus a random per-axis offset. A live count caps
 * the flames: it rises on each spawn and falls when an "ObjectDestroyed" message names an object
 * on the Flame layer. BeginEmit and StopEmit switch emission and start or stop an optional
 * attached effect. A "PauseWorld" message halts spawning without resetting the timers.
 */
using UnityEngine;

public class FlameJet : MonoBehaviour {
  public FlameParticle _flamePrefab;
  public int _maxFlames = 30;
  /// <summary>
  /// Flames spawned minus Flame-layer destructions reported to this object; spawning waits while it
  /// is at or above _maxFlames.
  /// </summary>
  private int _flameCurCount;
  public float _flameSpawnIntervalMin = 0.05f;
  public float _flameSpawnIntervalMax = 0.05f;
  /// <summary>
  /// Half-width of the uniform random offset on each axis; with (5,1,0), x varies by up to ±5, y by
  /// up to ±1, and z not at all.
  /// </summary>
  public Vector3 _flameVelocityDeltaRange = new Vector3(5, 1, 0);
  private Vector3 _emitVelocity = Vector3.zero;
  public BasicEffect _effectOnEmit;
  private BasicEffect _effectOnEmitInstance;

  private Transform _transform;

  private bool _emitting;
  private bool _paused = false;
  private float _time;
  /// <summary>
  /// Starts at zero, so the first emitting tick spawns a flame at once.
  /// </summary>
  private float _nextSpawn;

  void Awake() {
    _transform = transform;
  }

  void OnEnable() {
    Messenger<bool>.AddListener(gameObject, "PauseWorld", OnPauseWorld);
    Messenger<GameObject>.AddListener(gameObject, "ObjectDestroyed", OnObjectDestroyed);
  }

  void OnDisable() {
    Messenger<bool>.RemoveListener(gameObject, "PauseWorld", OnPauseWorld);
    Messenger<GameObject>.RemoveListener(gameObject, "ObjectDestroyed", OnObjectDestroyed);
  }

  void OnPauseWorld(ref bool pause) {
    _paused = pause;
  }

  void OnObjectDestroyed(ref GameObject obj) {
    if (obj.layer == LayerMask.NameToLayer("Flame")) {
      _flameCurCount--;
    }
  }

  void Start () {
    if (null == _flamePrefab) {
      Debug.LogError("Missing Prefab for FlameJet object: " + gameObject.name);
    }
    // Preallocates one pooled copy for each flame the cap allows.
    GameObjectPoolManager.Preallocate(_flamePrefab.gameObject, _maxFlames);
  }

  void FixedUpdate () {
    if (_paused) {
      return;
    }
    // See if we should spawn a new flame
    if (_emitting && _flameCurCount < _maxFlames) {
      _time += Time.fixedDeltaTime;
      if (_time >= _nextSpawn) {
        // The timer resets to zero rather than subtracting, so any time past _nextSpawn is
        // dropped.
        _time = 0;
        _nextSpawn = Random.Range(_flameSpawnIntervalMin, _flameSpawnIntervalMax);
        FlameParticle flame = GameObjectPoolManager.Instantiate(_flamePrefab.gameObject).GetComponent<FlameParticle>();
        Vector3 direction = _emitVelocity;
        direction.x += Random.Range(-_flameVelocityDeltaRange.x, _flameVelocityDeltaRange.x);
        direction.y += Random.Range(-_flameVelocityDeltaRange.y, _flameVelocityDeltaRange.y);
        direction.z += Random.Range(-_flameVelocityDeltaRange.z, _flameVelocityDeltaRange.z);
        flame.SetPositionAndDirection(_transform.position, direction);
        _flameCurCount++;
      }
    }
  }

  public void BeginEmit() {
    _emitting = true;
    // Stops an effect that is already playing so a repeated BeginEmit replaces it with one new
    // instance.
    if (null != _effectOnEmitInstance) {
      BasicEffect.StopEffect(ref _effectOnEmitInstance);
    }
    if (null != _effectOnEmit) {
      _effectOnEmitInstance = BasicEffect.PlayEffect(gameObject, _effectOnEmit);
    }
  }

  public void StopEmit() {
    _emitting = false;
    // Only _time resets; _nextSpawn keeps its last value, so the next BeginEmit waits that
    // interval before the first flame.
    _time = 0;
    if (null != _effectOnEmitInstance) {
      BasicEffect.StopEffect(ref _effectOnEmitInstance);
    }
  }

  public bool IsEmitting() {
    return _emitting;
  }

  public void SetVelocity(Vector3 emitVelocity) {
    _emitVelocity = emitVelocity;
  }

  public Vector3 GetVelocity() {
    return _emitVelocity;
  }
}
