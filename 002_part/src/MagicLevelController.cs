using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagicLevelController : MonoBehaviour
{
	#region Member Functions
	#region Message Responses

	void Awake()
	{
		// Entries may be null on purpose: scenes keep the array size and clear slots they don't
		// use. Every loop over _spawnables checks for null for this reason.
		for( int iSpawnable = 0; iSpawnable < _spawnables.Length; ++iSpawnable )
		{
			if( _spawnables[ iSpawnable ] != null ) // scene developers leave holes for us by keeping [] Size the same in the inspector, but setting clearing entries they don't want to use.
			{
				_spawnables[ iSpawnable ].Initialize();
			}
		}
		// The arrays are copied into hash sets so the per-frame wave membership test is a lookup,
		// not a scan. This must run before PrepopulateObjects, which already asks about wave
		// membership.
		for( int iWave = 0; iWave < _waveDefinitions.Length; ++iWave )
		{
			for( int iSpawnableID = 0; iSpawnableID < _waveDefinitions[ iWave ].spawnableIDs.Length; ++iSpawnableID )
			{
				_waveDefinitions[ iWave ].hashSpawnableIDs.Add( _waveDefinitions[ iWave ].spawnableIDs[ iSpawnableID ] );
			}
		}

		if( _playerTransform != null )
		{
			_playerSpawnHeight = _playerTransform.position.y;
		}

		_scrollSpeed = _initialScrollSpeed;
		_timeSinceLastPeriodChange = 0.0f;
		_owlTimeUntilSpawn = _owlSpawnRate;

		// Keeps the loopback wave a valid index. With no waves this gives -1; Update then never
		// advances a wave, and IsSpawnableValidForCurrentWave treats every spawnable as valid.
		_waveLoopbackPoint = Mathf.Min( _waveLoopbackPoint, _waveDefinitions.Length - 1 );

		_screenSleepTimeout = Screen.sleepTimeout;
		// The screen stays on while playing. The saved value is put back whenever the world
		// pauses.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		float kGetWorldSpaceTextureScale = 200.0f; // Here's a "magic number" for you.  I've copypasted these values from SlidingGround.cs, but I don't know exactly how they should be determined.  If we ever change the scale of the sliding ground, this value will have to change too (or be calculated here and copied to SlidingGround).

		_slidingGroundScalar = _groundMesh != null ? _groundMesh.material.GetTextureScale( "_MainTex" ).y / kGetWorldSpaceTextureScale : 1.0f;

		// Converts degrees to radians. At the default 10 degrees the scroll direction is about (0,
		// -0.174, 0.985), which points away down the slope along z.
		float scrollAngleInRadians = _scrollAngle / 180.0f * Mathf.PI;
		float sinAngle = Mathf.Sin( scrollAngleInRadians );
		float cosAngle = Mathf.Cos( scrollAngleInRadians );

		_scrollDirection.y = -sinAngle;
		_scrollDirection.z = cosAngle;

		transform.rotation = Quaternion.AngleAxis( _scrollAngle, Vector3.right );

		long localTime = System.DateTime.Now.Ticks;

		// Spawning here, in Awake, fills the view before the first frame. The world is then paused
		// until Start has dealt with the intro objects.
		PrepopulateObjects();

		Debug.Log ("Loading: " + (System.DateTime.Now.Ticks - localTime));
	}

	private void PrepopulateObjects()
	{
		// Fills terrain from 0 out to _terrainSpawnDistance, placing each chunk right after the
		// last one by its length. A null prefab does not advance pos and is simply picked again.
		if( _terrainSets.Length > _terrainSetCurrent )
		{
			float pos = 0.0f;
			while( pos <= _terrainSpawnDistance )
			{
				TerrainSet terrainSet = _terrainSets[ _terrainSetCurrent ];
				if( terrainSet.chunks.Length > 0 )
				{
					TerrainChunk terrainPrefab = terrainSet.chunks[ UnityEngine.Random.Range( 0, terrainSet.chunks.Length ) ];
					if( terrainPrefab != null )
					{
						Vector3 spawnLocation = new Vector3( 0.0f, pos * _scrollDirection.y, pos * _scrollDirection.z ); // Spawn directly in front of the last
						GameObject spawnedChunk = GameObjectPoolManager.Instantiate( terrainPrefab.gameObject, spawnLocation, Quaternion.identity );
						_terrainChunks.Add( spawnedChunk.GetComponent<TerrainChunk>(), spawnedChunk.transform );
						++_terrainChunksSpawned;

						if( _terrainSetOrder.Length > 0 )
						{
							_terrainSetOrderIndex = ( _terrainSetOrderIndex + 1 ) % _terrainSetOrder.Length;
							_terrainSetCurrent = _terrainSetOrder[ _terrainSetOrderIndex ];
						}

						pos += terrainPrefab.GetLength();
					}
				}
				else
				{
					Debug.LogError( "Got a Terrain Set without any chunks in it... aborting..." );
					break;
				}
			}
		}

		for( int iSpawnable = 0; iSpawnable < _spawnables.Length; ++iSpawnable )
		{
			if( !IsSpawnableValidForCurrentWave( iSpawnable ) )
			{
				continue;
			}

			Spawnable spawnable = _spawnables[ iSpawnable ];
			if( spawnable != null )
			{
				// Staggers the first batch backwards from spawnDistance by random gaps. It stops
				// at _spawnPrepopulateDistanceStart so nothing appears right next to the player.
				float spawnDistance = spawnable.spawnDistance - UnityEngine.Random.Range( spawnable.spawnDistanceDeltaMin, spawnable.spawnDistanceDeltaMax );
				for( int i = 0; spawnDistance > _spawnPrepopulateDistanceStart && i < spawnable.numToSpawnAtOnce; ++i )
				{
					SpawnObjectAtDistance( ref spawnable, spawnDistance );
					spawnDistance -= UnityEngine.Random.Range( spawnable.spawnDistanceDeltaMin, spawnable.spawnDistanceDeltaMax );
				}
				// Resets the spacing so the first Update spawn waits one fresh random gap measured
				// from distance 0.
				spawnable.distanceAtLastSpawn = 0.0f;
				spawnable.nextSpawnDistanceDelta = UnityEngine.Random.Range( spawnable.spawnDistanceDeltaMin, spawnable.spawnDistanceDeltaMax );
			}
		}

		// Freezes every listener, this controller included, until the intro is ready.
		bool pause = true;
		Messenger<bool>.BroadcastToAllListeners( "PauseWorld", ref pause );

		//Preallocate chunk and background list to make grading a littlt faster.
		GameObjectPoolManager.ClearPools();
		GameObjectPoolSpawner.sDelayedStart = false;
		// Pre allocate all Background objects
		foreach (GameObject obj in this.BackgroundObjectList)
		{
			GameObjectPoolManager.Preallocate( obj, 2);
		}
		foreach (ChunkList chunk in this.ChunkObjectList)
		{
			GameObjectPoolManager.Preallocate(chunk.Chunk, 2);
		}
		GameObjectPoolSpawner.sDelayedStart = true;

	}

	IEnumerator Start()
	{
		int iIntro = 0;
		// Each intro object is asked, through HideIntroObject, whether to hide. Kept objects
		// scroll at their own speed like spawned objects; hidden ones are destroyed.
		while( iIntro < _introObjects.Length )
		{
			if( null != _introObjects[ iIntro ]._object )
			{
				bool shouldHide = false;
				Messenger<bool>.Broadcast( _introObjects[ iIntro ]._object, "HideIntroObject", ref shouldHide );
				if( !shouldHide )
				{
					Spawnable.Instance newInstance = new Spawnable.Instance();
					newInstance.fallSpeed = 0.0f;
					newInstance.xSpeed = 0.0f;
					newInstance.scrollSpeedMultiplier = _introObjects[ iIntro ].speed;
					newInstance.transform = _introObjects[ iIntro ]._object.transform;
					newInstance.colliders = _introObjects[ iIntro ]._object.GetComponentsInChildren<Collider>();
					_introObjectList.Add( _introObjects[ iIntro ]._object, newInstance );
				}
				else
				{
					Destroy( _introObjects[ iIntro ]._object );
				}
			}

			++iIntro;
		}

		_introObjects = null; // Clear it to encourage it to throw away the source prefabs, freeing up the texture and audio memory. Hack.

		_startingUp = false;

		// A PauseWorld(false) that arrived during start-up was only recorded, so it is applied
		// here.
		if( _wantToGo )
		{
            Debug.Log("Delayed Go");
			_paused = false;
		}

		yield return null;
	}

	void OnEnable()
	{
		Messenger<float>.AddListener( gameObject, "GetDistanceTraveled", OnGetDistanceTraveled );
		Messenger<bool>.AddListener( gameObject, "PauseWorld", OnPauseWorld );
		Messenger<GameObject>.AddListener( gameObject, "RemoveLevelObject", OnRemoveLevelObject );
		Messenger<GameObject, float>.AddListener( gameObject, "SetLevelObjectScrollSpeed", OnSetLevelObjectScrollSpeed );
		Messenger<GameObject, float>.AddListener( gameObject, "SetLevelObjectFallSpeed", OnSetLevelObjectFallSpeed );
		Messenger<GameObject, float>.AddListener( gameObject, "OwlDash", OnOwlDash );
		Messenger<float, float>.AddListener( gameObject, "Boost", OnBoost );
		Messenger<float>.AddListener( gameObject, "GetScrollSpeed", OnGetScrollSpeed );
		Messenger<int>.AddListener( gameObject, "GetDifficultyLevel", OnGetDifficultyLevel );
		Messenger<bool>.AddListener( gameObject, "PauseScrolling", OnPauseScrolling );
	}

	void OnDisable()
	{
		Messenger<float>.RemoveListener( gameObject, "GetDistanceTraveled", OnGetDistanceTraveled );
		Messenger<bool>.RemoveListener( gameObject, "PauseWorld", OnPauseWorld );
		Messenger<GameObject>.RemoveListener( gameObject, "RemoveLevelObject", OnRemoveLevelObject );
		Messenger<GameObject, float>.RemoveListener( gameObject, "SetLevelObjectScrollSpeed", OnSetLevelObjectScrollSpeed );
		Messenger<GameObject, float>.RemoveListener( gameObject, "SetLevelObjectFallSpeed", OnSetLevelObjectFallSpeed );
		Messenger<GameObject, float>.RemoveListener( gameObject, "OwlDash", OnOwlDash );
		Messenger<float, float>.RemoveListener( gameObject, "Boost", OnBoost );
		Messenger<float>.RemoveListener(gameObject, "GetScrollSpeed", OnGetScrollSpeed);
		Messenger<int>.RemoveListener( gameObject, "GetDifficultyLevel", OnGetDifficultyLevel );
		Messenger<bool>.RemoveListener( gameObject, "PauseScrolling", OnPauseScrolling );
	}

	#endregion

	#region Functions
	void OnPauseWorld( ref bool pauseWorld )
	{
		if( _paused != pauseWorld )
		{
			// While starting up, only pausing takes effect. An unpause is held in _wantToGo until
			// Start finishes.
			if( !_startingUp || pauseWorld ) // I want it frozen until the intro finishes, but I want to be able to freeze it at any point from the main menu.
			{
				_paused = pauseWorld;
			}
			else if( !pauseWorld )
			{
				_wantToGo = true;
			}

			// The screen timeout follows the requested state even when the unpause itself was
			// deferred.
			if( !pauseWorld )
			{
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
			}
			else
			{
				Screen.sleepTimeout = _screenSleepTimeout;
			}
		}
	}

	void OnRemoveLevelObject( ref GameObject obj )
	{
		// Unfortunately, there's no way for an object to know what spawnable type it is, so we have to go hunting for it in the lists...
		for( int iSpawnable = 0; iSpawnable < _spawnables.Length; ++iSpawnable )
		{
			Spawnable spawnable = _spawnables[ iSpawnable ];
			if( spawnable != null )
			{
				// An object belongs to at most one spawnable, so the search stops at the first
				// list that held it.
				bool bRemoved = spawnable.list.Remove( obj );
				if( bRemoved )
				{
					spawnable.assetPool.Return( obj );
					break;
				}
			}
		}
	}

	void OnSetLevelObjectScrollSpeed( ref GameObject obj, ref float speed )
	{
		// Unfortunately, there's no way for an object to know what spawnable type it is, so we have to go hunting for it in the lists...
		for( int iSpawnable = 0; iSpawnable < _spawnables.Length; ++iSpawnable )
		{
			Spawnable spawnable = _spawnables[ iSpawnable ];
			Spawnable.Instance instance;
			if( spawnable != null && spawnable.list.TryGetValue( obj, out instance ) )
			{
				instance.scrollSpeedMultiplier = speed;
				break;
			}
		}
	}

	void OnSetLevelObjectFallSpeed( ref GameObject obj, ref float speed )
	{
		// Unfortunately, there's no way for an object to know what spawnable type it is, so we have to go hunting for it in the lists...
		for( int iSpawnable = 0; iSpawnable < _spawnables.Length; ++iSpawnable )
		{
			Spawnable spawnable = _spawnables[ iSpawnable ];
			Spawnable.Instance instance;
			if( spawnable != null && spawnable.list.TryGetValue( obj, out instance ) )
			{
				instance.fallSpeed = speed;
				break;
			}
		}
	}
	#endregion

	void Update()
	{
		// Nothing moves, spawns or counts distance while either pause is set.
		if( _paused || _scrollingPaused )
		{
			return;
		}

		float deltaTime = Time.deltaTime;
		float deltaDistance = deltaTime * _scrollSpeed * _scrollSpeedMultiplier;
		_distanceTraveled += deltaDistance;

		_distanceIntoCurrentWave += deltaDistance;
		// A wave ends after its length in scrolled distance. Past the last wave, play returns to
		// _waveLoopbackPoint and loops from there.
		if( _waveDefinitions != null && _waveDefinitions.Length > _curWave && _distanceIntoCurrentWave > _waveDefinitions[ _curWave ].length )
		{
			_distanceIntoCurrentWave = 0.0f;
			++_curWave;
			if( _curWave >= _waveDefinitions.Length )
			{
				_curWave = _waveLoopbackPoint;
			}
		}

		// Periods are timed in boosted time, so boosting brings the next speed step sooner. Fall
		// speeds are rescaled before the speed changes so that falling objects still land where
		// they were aimed.
		_timeSinceLastPeriodChange += deltaTime * _scrollSpeedMultiplier;
		if( _timeSinceLastPeriodChange > _periodLength )
		{
			_timeSinceLastPeriodChange -= _periodLength;
			UpdateObjectFallSpeeds( _scrollSpeed	* _scrollSpeedMultiplier,
									( _scrollSpeed + _scrollSpeedIncrementPerPeriod )	* _scrollSpeedMultiplier );
			_scrollSpeed += _scrollSpeedIncrementPerPeriod;
			SendScrollSpeedChangeNotification();
			++_curPeriod;
		}

		ProcessBoost( deltaTime );
		ProcessOwls( deltaTime );

		// Check for new spawns
		// Slide objects
		for( int iSpawnable = 0; iSpawnable < _spawnables.Length; ++iSpawnable )
		{
			Spawnable spawnable = _spawnables[ iSpawnable ];
			if( spawnable != null )
			{
				if( IsSpawnableValidForCurrentWave( iSpawnable ) )
				{
					CheckObjectSpawn( ref spawnable );
				}
				// Objects keep sliding and despawning even when their spawnable is not part of the
				// current wave.
				SlideObjects( ref spawnable.list, ref spawnable.removeDistance, ref spawnable.assetPool, deltaTime );
			}
		}

		// This list holds the intro objects and the dashing owls.
		if( 0 < _introObjectList.Count )
		{
			SlideObjects( ref _introObjectList, ref _introObjectRemoveDistance, ref _introObjectPool, deltaTime );
		}
		float scrolledDistance = deltaTime * _scrollSpeed * _scrollSpeedMultiplier;
		float MinDistToRemove = 50.0f;
		_distanceLeftBeforeDelete -= scrolledDistance;
		if(_distanceLeftBeforeDelete < 0.0f && _OldChunk != null)
		{
			GameObjectPoolManager.DestroyObject(_OldChunk);
			_OldChunk = null;
		}

		// Chunks are spawned on distance, not time, so a faster scroll spawns them sooner. The
		// previous chunk is kept as _OldChunk and only destroyed once it has scrolled a further 50
		// units plus the speed-scaled offset, so it does not vanish while still on screen.
		if( _CurrentChunk.distanceRemainingBeforeNewSpawn <= 0.0f)
		{
			//Spawn Chunks
			float Distance = this.initialMoveOffset * (_scrollSpeed/5.0f);
			if( _CurrentChunk.Obj != null )
			{
				// If a second chunk spawns before the old one's delete distance has run out, the
				// older one is destroyed at once, so at most two chunks are ever alive.
				if( _OldChunk != null )
				{
					GameObjectPoolManager.DestroyObject( _OldChunk );
				}
				_OldChunk = _CurrentChunk.Obj;
				_distanceLeftBeforeDelete = MinDistToRemove + Distance;
			}

			// Returns _lastChunkID again when no other chunk fits the difficulty. With
			// _lastChunkID still -1 on the first spawn, that would index ChunkObjectList at -1, so
			// at least one chunk must cover difficulty 0.
			int NextChunkID = GetBestRandomChunkByDifficulty(this.ChunkObjectList, _DifficultyCounter, _lastChunkID );
			_DifficultyCounter+=1;

			_CurrentChunk.Obj = GameObjectPoolManager.Instantiate( ChunkObjectList[NextChunkID].Chunk, offsetForChunks, Quaternion.identity );
			_CurrentChunk.Trans = _CurrentChunk.Obj.transform;
			_lastChunkID = NextChunkID;

			Transform size = GameObjectHelpers.GetComponentInSpecificChild<Transform>(_CurrentChunk.Obj,"SizeTemplate");
			if(size != null)
			{
				// The SizeTemplate's z scale times 10 is used as the chunk length, which assumes a
				// 10-unit plane. A scale of 8 gives 80 units.
				float SignSize = size.localScale.z * 10;

				Vector3 MoveToBack = Vector3.zero;
				MoveToBack.z = SignSize/2 + Distance;

				_CurrentChunk.Trans.Translate(MoveToBack);

				// The next chunk is due one length minus 10 later, but never sooner than half a
				// length. For 80 that is 70, and for 16 it is 8, not 6.
				float Length = SignSize - 10 ;
				if( Length < SignSize/2 )
				{
					Length = SignSize/2;
				}
				_CurrentChunk.distanceRemainingBeforeNewSpawn = Length ;
			}
		}
		else
		{
			_CurrentChunk.distanceRemainingBeforeNewSpawn -= scrolledDistance;
		}

		if( _CurrentBackground.distanceRemainingBeforeNewSpawn <= 0.0f)
		{
			//Spawn Background
			int NextBackgroundID = UnityEngine.Random.Range( 0, BackgroundObjectList.GetLength(0));

			if( _CurrentBackground.Obj != null )
			{
				GameObjectPoolManager.DestroyObject( _CurrentBackground.Obj );
			}
			_CurrentBackground.Obj = GameObjectPoolManager.Instantiate( BackgroundObjectList[NextBackgroundID], offsetForBackgrounds, Quaternion.identity );
			_CurrentBackground.Trans = _CurrentBackground.Obj.transform;

			Transform size = GameObjectHelpers.GetComponentInSpecificChild<Transform>(_CurrentBackground.Obj,"SizeTemplate");
			if(size != null)
			{
				float SignSize = size.localScale.z * 10;

				Vector3 MoveToBack = Vector3.zero;
				MoveToBack.z = SignSize/2 + this.initialMoveOffset;

				_CurrentBackground.Trans.Translate(MoveToBack);
				// Backgrounds wait 10% longer than their own length plus the offset. For 80 and an
				// offset of 10 that is 98 units.
				_CurrentBackground.distanceRemainingBeforeNewSpawn = (SignSize * 1.1f)+ this.initialMoveOffset;
			}
		}
		else
		{
			_CurrentBackground.distanceRemainingBeforeNewSpawn -= scrolledDistance;
		}

		// Chunks, backgrounds and the old chunk move by the same step as spawned objects, so
		// everything stays lined up.
		Vector3 finalDistanceTraveled = Vector3.zero;
		finalDistanceTraveled -= deltaTime * _scrollDirection * _scrollSpeed * _scrollSpeedMultiplier;


		if( _CurrentChunk.Trans != null)
		{
			_CurrentChunk.Trans.Translate(finalDistanceTraveled);
		}

		if( _CurrentBackground.Trans != null )
		{
			_CurrentBackground.Trans.Translate(finalDistanceTraveled);
		}

		if( _OldChunk != null)
		{
			_OldChunk.transform.Translate(finalDistanceTraveled);
		}
	}

	int GetBestRandomChunkByDifficulty( ChunkList[] chunks, int difficulty, int lastChunk )
	{
		int BestChunk = lastChunk;
		List<int> possibles = new List<int>();
		for(int i = 0; i < chunks.Length; i++)
		{
			ChunkList c = chunks[i];
			// MaxDifficulty is exclusive, and the last chunk is left out so the same chunk never
			// comes twice in a row.
			if( c.MinDifficulty <= difficulty && c.MaxDifficulty > difficulty && i != lastChunk )
			{
				possibles.Add(i);
			}
		}

		if(possibles.Count > 0)
		{
			BestChunk = possibles[UnityEngine.Random.Range( 0, possibles.Count )];
		}
		else
		{
			//No Valid Chunk.
		}

		return BestChunk;
	}

	bool IsSpawnableValidForCurrentWave( int spawnableIndex )
	{
		if( _waveDefinitions == null || _curWave >= _waveDefinitions.Length )
		{
			return true; // Not sure why the waveDefinitions or _curWave would be invalid, but if they are, assume the wave index is invalid. Hack.
		}
		return _waveDefinitions[ _curWave ].hashSpawnableIDs.Contains( spawnableIndex );
	}

	bool IsOwlValidForCurrentWave()
	{
		if( _waveDefinitions == null || _curWave >= _waveDefinitions.Length )
		{
			return true; // Not sure why the waveDefinitions or _curWave would be invalid, but if they are, assume the wave index is invalid. Hack.
		}
		// The ID -1 in a wave's list stands for owls.
		return _waveDefinitions[ _curWave ].hashSpawnableIDs.Contains( -1 );
	}

	void SpawnObjectAtDistance( ref Spawnable s, float spawnDistance )
	{
		Spawnable.Instance i = new Spawnable.Instance(); // Spawnable.Instance is a much smaller class than GameObject.  I think it'll save space to use these instead of GameObject keys.
		float spawnHeightOffset = UnityEngine.Random.Range( s.spawnHeightOffsetMin, s.spawnHeightOffsetMax );
		// The fall speed is chosen so the object drops its height offset over the time it takes to
		// scroll in from spawnDistance. This is done before the player height is added, so only
		// the offset is fallen.
		i.fallSpeed = ( s.useGravity ) ? CalculateObjectFallSpeed( spawnDistance, spawnHeightOffset ) : 0.0f;

		if(s.spawnAtPlayerHeight)
		{
			spawnHeightOffset += _playerSpawnHeight;
		}

		i.xSpeed = UnityEngine.Random.Range( s.randomXSpeedMin, s.randomXSpeedMax );
		Vector3 position = spawnDistance * _scrollDirection + Vector3.right * UnityEngine.Random.Range( -s.spawnWidth, s.spawnWidth) + Vector3.up * spawnHeightOffset;
		position.x += s.spawnCenterX;
		// Path mode adds up x from spawn to spawn, a random walk. Hitting the ±16 clamp resets it
		// to the centre.
		if(s.SpawnInAPath)
		{
			position.x += s.lastSpawnX;
			s.lastSpawnX = position.x;
		}

		if( position.x < -16.0f )
		{
			position.x = -16.0f;
			s.lastSpawnX = 0.0f;
		}
		else if( position.x > 16.0f)
		{
			position.x = 16.0f;
			s.lastSpawnX = 0.0f;
		}

		GameObject obj = s.assetPool.Fetch( position, Quaternion.identity );
		i.transform = obj.transform;
		if( s.randomYRotation > float.Epsilon )
		{
			i.transform.Rotate( 0.0f, UnityEngine.Random.Range( -s.randomYRotation * 0.5f, s.randomYRotation * 0.5f ), 0.0f );
		}
		i.colliders = obj.GetComponentsInChildren<Collider>();
		s.list.Add( obj, i );
	}

	void CheckObjectSpawn( ref Spawnable s )
	{
		// The spawn count is capped by how many are alive, and spawns are spaced by a random
		// distance travelled.
		if( s.list.Count < s.numToSpawnAtOnce && _distanceTraveled - s.distanceAtLastSpawn > s.nextSpawnDistanceDelta )
		{
			SpawnObjectAtDistance( ref s, s.spawnDistance );
			s.distanceAtLastSpawn = _distanceTraveled;
			s.nextSpawnDistanceDelta = UnityEngine.Random.Range( s.spawnDistanceDeltaMin, s.spawnDistanceDeltaMax );
		}
	}

	void SlideObjects( ref Dictionary<GameObject, Spawnable.Instance> list, ref float removeDistance, ref GameObjectPool assetPool, float deltaTime )
	{
		bool removeItem;
		// Items are collected first and removed after the loop, because a Dictionary cannot be
		// changed while it is being enumerated.
		List<GameObject> delete = null;
		foreach( KeyValuePair<GameObject, Spawnable.Instance> kv in list )
		{
			GameObject o = kv.Key; // Ugh, can't use using with foreach in this scenario because the item is a value type, and doesn't need to be disposed. CRAP! 
			Spawnable.Instance i = kv.Value;
			removeItem = true;
			if( null != o )
			{
				Vector3 newPosition = i.transform.position;
				newPosition -= deltaTime * _scrollDirection * _scrollSpeed * _scrollSpeedMultiplier * i.scrollSpeedMultiplier;
				newPosition.y -= deltaTime * i.fallSpeed;
				newPosition.x += deltaTime * i.xSpeed;

				i.transform.position = newPosition;
				// An object is kept only while its z is above removeDistance; a destroyed (null)
				// key is always dropped.
				if( newPosition.z > removeDistance )
				{
					removeItem = false;
				}
			}

			if( removeItem )
			{
				if( delete == null )
				{
					delete = new List<GameObject>();
				}
				delete.Add( o );
			}
		}
		if( delete != null )
		{
			foreach( GameObject o in delete )
			{
				list.Remove( o );
				if( null != o )
				{
					UIPanel panel = o.GetComponent<UIPanel>();
					if( null != panel )// if the the object is a panel, let it handle its removal process because it probably needs to animate
					{
						panel.Dismiss();
					}
					else if( assetPool != null )
					{
						assetPool.Return( o );
					}
					else
					{
						Destroy( o );
					}
				}
			}
		}
	}

	void SlideTerrain( float deltaTime )
	{
		TerrainChunk finishedChunk = null;
		float largestDistanceToScreenZero = 0.0f; // Largest distance in z from zero (where zero is the middle of the terrain chunk) to the camera.
		foreach( KeyValuePair<TerrainChunk, Transform> kv in _terrainChunks )
		{
			TerrainChunk c = kv.Key;
			Transform t = kv.Value;
			Vector3 newPosition = t.position;
			newPosition -= deltaTime * _scrollDirection * _scrollSpeed * _scrollSpeedMultiplier;
			// Only one finished chunk is removed per call. Any others wait for later frames.
			if( newPosition.z <= -c.GetLength() )// Mark for deletion if the bottom edge of the terrain element crosses the zero z
			{
				finishedChunk = c;
			}
			else
			{
				float distanceToScreenZero = newPosition.z + 0.5f * c.GetLength();
				if( largestDistanceToScreenZero < distanceToScreenZero ) // calculate the largest distance from screen zero to the camera. Used for determining when to spawn the next chunk
				{
					largestDistanceToScreenZero = distanceToScreenZero;
				}
			}
			t.position = newPosition;
		}

		// Delete the finishedChunk
		if( null != finishedChunk )
		{
			_terrainChunks.Remove( finishedChunk );
			GameObjectPoolManager.Destroy( finishedChunk.gameObject );
		}

		if( _terrainSets.Length > _terrainSetCurrent )
		{
			TerrainSet terrainSet = _terrainSets[ _terrainSetCurrent ];
			if( terrainSet.chunks.Length > 0 )
			{
				TerrainChunk terrainPrefab = terrainSet.chunks[ UnityEngine.Random.Range( 0, terrainSet.chunks.Length ) ];
				// Spawns when the farthest chunk centre has come within half a new chunk of the
				// spawn distance, so the new chunk lies edge to edge with it.
				if( largestDistanceToScreenZero <= _terrainSpawnDistance - terrainPrefab.GetLength() * 0.5f ) // The middle of the terrain chunk travels from zero to length.  When we subtract 1/2 a length, it implies that there are terrain elements that fill in the spaces between and abutt front and back.
				{
					float spawnLocationMagnitude = largestDistanceToScreenZero + terrainPrefab.GetLength() * 0.5f;
					Vector3 spawnLocation = new Vector3( 0.0f, spawnLocationMagnitude * _scrollDirection.y, spawnLocationMagnitude * _scrollDirection.z ); // Spawn directly in front of the last
					GameObject spawnedChunk = GameObjectPoolManager.Instantiate( terrainPrefab.gameObject, spawnLocation, Quaternion.identity );
					_terrainChunks.Add( spawnedChunk.GetComponent<TerrainChunk>(), spawnedChunk.transform );
					++_terrainChunksSpawned;

					if( _terrainSetOrder.Length > 0 )
					{
						_terrainSetOrderIndex = ( _terrainSetOrderIndex + 1 ) % _terrainSetOrder.Length;
						_terrainSetCurrent = _terrainSetOrder[ _terrainSetOrderIndex ];
					}
				}
			}
		}
	}

	void OnGetDistanceTraveled( ref float DistanceTraveled )
	{
		DistanceTraveled = _distanceTraveled;
	}

	float CalculateObjectFallSpeed( float spawnDistance, float heightToFall )
	{
		// Fall speed = scroll speed × height / distance. At 12 speed, 2 height and 40 distance
		// that gives 0.6 per second, so it reaches the ground in 40 / 12 ≈ 3.33 s.
		return _scrollSpeed * _scrollSpeedMultiplier * heightToFall / spawnDistance;
	}

	void UpdateObjectFallSpeeds( float prevScrollSpeed, float newScrollSpeed )
	{
		// The ratio of the new speed to the old keeps each fall time matched to the new scroll
		// speed. If the previous speed was about zero, the new speed is used as the factor
		// instead.
		float adjustmentMultiplier = prevScrollSpeed > float.Epsilon ? newScrollSpeed / prevScrollSpeed : newScrollSpeed;
		for( int i = 0; i < _spawnables.Length; ++i )
		{
			Spawnable s = _spawnables[ i ];
			if( s != null && s.useGravity )
			{
				foreach( KeyValuePair<GameObject, Spawnable.Instance> kv in s.list )
				{
					kv.Value.fallSpeed *= adjustmentMultiplier;
				}
			}
		}
	}

	void ProcessOwls( float deltaTime )
	{
		_owlTimeUntilSpawn -= deltaTime;
		// Owls need enough chunks spawned and a wave that lists them. The timer keeps running down
		// in the meantime, so the first owl comes as soon as both allow.
		if( _owlTimeUntilSpawn < 0.0f && _DifficultyCounter > _MinDifficultyForOwls && IsOwlValidForCurrentWave() )
		{
			_owlTimeUntilSpawn = _owlSpawnRate;
			Vector3 playerPosition = Vector3.zero;
			Messenger<Vector3>.BroadcastToAllListeners( "GetPlayerPosition", ref playerPosition );
			if( _owlPrefab != null )
			{
				// The owl spawns ahead, down the scroll direction, in line with the player's x and
				// y.
				GameObject.Instantiate( _owlPrefab, _scrollDirection * _owlSpawnDistance + Vector3.right * playerPosition.x + Vector3.up * playerPosition.y, Quaternion.identity );
			}
		}
	}

	void OnOwlDash( ref GameObject obj, ref float speed )
	{
		if( null != obj )
		{
			Spawnable.Instance i = new Spawnable.Instance(); // reuse level object list to handle scrolling the object as part of the level
			i.fallSpeed = 0.0f;
			i.scrollSpeedMultiplier = speed;
			i.transform = obj.transform;
			i.colliders = obj.GetComponentsInChildren<Collider>();
			_introObjectList.Add( obj, i );
		}
	}

	void ProcessBoost( float deltaTime )
	{
		float newScrollSpeedMultiplier = 1.0f;

		// A boost ramps up over _boostTimeRamp, holds, then ramps down. With a duration shorter
		// than two ramps, the ramp-down takes over early.
		if( _boostTimeRemaining > float.Epsilon )
		{
			_boostTimeRemaining -= deltaTime;
			if( _boostTimeRemaining <= float.Epsilon )
			{
				_boostTimeRemaining = _boostTimeDuration = 0.0f;
				newScrollSpeedMultiplier = 1.0f;
			}
			else if( _boostTimeRemaining <= _boostTimeRamp ) // smoothly ramp down to normal speed
			{
				newScrollSpeedMultiplier = Mathf.SmoothStep( _boostAmount, 1.0f, 1.0f - ( _boostTimeRemaining / _boostTimeRamp ) );
			}
			else if( _boostTimeDuration - _boostTimeRemaining <= _boostTimeRamp ) // smoothly ramp up to boost speed
			{
				newScrollSpeedMultiplier = Mathf.SmoothStep( 1.0f, _boostAmount, ( _boostTimeDuration - _boostTimeRemaining ) / _boostTimeRamp );
			}
			else
			{
				newScrollSpeedMultiplier = _boostAmount;
			}
		}

		float bankingScalar = 0.0f;
		Messenger<float>.BroadcastToAllListeners( "GetBankingNormalized", ref bankingScalar );
		// Banking subtracts from the multiplier in either direction. Large drag factors can push
		// it to zero or below.
		float sideWay = Mathf.Abs( bankingScalar * _scrollSpeedDragFactorMaxDelta );
		newScrollSpeedMultiplier = newScrollSpeedMultiplier - sideWay;

		// Speed is only broadcast and fall speeds only rescaled when the multiplier actually
		// changes.
		if( !Utilities.AreFloatsEqual( _scrollSpeedMultiplier, newScrollSpeedMultiplier ) )
		{
			UpdateObjectFallSpeeds( _scrollSpeed * _scrollSpeedMultiplier, _scrollSpeed * newScrollSpeedMultiplier );
			_scrollSpeedMultiplier = newScrollSpeedMultiplier;
			SendScrollSpeedChangeNotification();
		}
	}

	void OnBoost( ref float amount, ref float duration )
	{
		// A new boost replaces any boost already running instead of adding to it.
		_boostTimeRemaining = _boostTimeDuration = duration;
		_boostAmount = amount;
	}

	void OnGetScrollSpeed( ref float speed )
	{
        speed = _scrollingPaused ? 0.0f : _scrollSpeed * _scrollSpeedMultiplier;
	}

	void OnGetDifficultyLevel(ref int difficulty)
	{
		// Difficulty here is the number of terrain chunks spawned, not _DifficultyCounter.
		difficulty = _terrainChunksSpawned;
	}

	void OnPauseScrolling( ref bool pause )
	{
		if( _scrollingPaused != pause )
		{
			_scrollingPaused = pause;
			SendScrollSpeedChangeNotification();
		}
	}

	void SendScrollSpeedChangeNotification()
	{
		// Listeners are told 0 while scrolling is paused, the same value OnGetScrollSpeed returns.
		float scrollSpeed = _scrollingPaused ? 0.0f : _scrollSpeed * _scrollSpeedMultiplier;
		Messenger<float>.BroadcastToAllListeners( "ScrollSpeedChanged", ref scrollSpeed );
	}
	#endregion

	#region Members
	[System.Serializable]
	public class Spawnable
	{
		public string Name;
		public GameObject prefab;
		public int numToSpawnAtOnce;
		public float spawnDistance;
		public float spawnDistanceDeltaMin;
		public float spawnDistanceDeltaMax;
		public float spawnWidth;
		public float randomYRotation;
		public float randomXSpeedMin;
		public float randomXSpeedMax;
		public bool useGravity;

		public bool spawnAtPlayerHeight;

		public float spawnHeightOffsetMin;
		public float spawnHeightOffsetMax;

		public float spawnCenterRandomXMin;
		public float spawnCenterRandomXMax;

		[HideInInspector]
		public float nextSpawnDistanceDelta;

		[HideInInspector]
		public float distanceAtLastSpawn;

		[HideInInspector]
		public float spawnCenterX;

		public bool SpawnInAPath;

		[HideInInspector]
		public float lastSpawnX;

		[HideInInspector]
		public GameObjectPool assetPool;

		[HideInInspector]
		public Dictionary<GameObject, Instance> list = new Dictionary<GameObject, Instance>();

		/// <summary>
		/// Objects are removed once their z falls below this, behind the camera.
		/// </summary>
		[HideInInspector]
		public float removeDistance = -10.0f;

		public void Initialize()
		{
			assetPool = new GameObjectPool( prefab );
			assetPool.Preallocate( numToSpawnAtOnce );
			spawnCenterX = UnityEngine.Random.Range( spawnCenterRandomXMin, spawnCenterRandomXMax );
			nextSpawnDistanceDelta = UnityEngine.Random.Range( spawnDistanceDeltaMin, spawnDistanceDeltaMax );
		}

		public class Instance
		{
			public float fallSpeed;
			public float xSpeed;
			public Transform transform;
			public Collider[] colliders;
			public bool collidersEnabled;
			public float scrollSpeedMultiplier = 1.0f;

			public void EnableColliders( bool enable ) // Quick-n-dirty support for enabling/disabling colliders.
			{
				collidersEnabled = enable;
				if( colliders != null )
				{
					for( int i = 0; i < colliders.Length; ++i )
					{
						colliders[ i ].enabled = enable;
					}
				}
			}
		}
	}

	[System.Serializable]
	public class Wave
	{
		public string Name;
		public float length;
		public int[] spawnableIDs;

		public HashSet<int> hashSpawnableIDs = new HashSet<int>();
	}

	[System.Serializable]
	public class SIntroObject
	{
        public GameObject _object;
		public float speed = 1.0f;
	}

	[System.Serializable]
	public class ChunkList
	{
		public int MinDifficulty = 0;
		public int MaxDifficulty = 100;
		public GameObject Chunk;
	}
	public float _spawnPrepopulateDistanceStart = 40.0f;
	public Transform _playerTransform;
	float _playerSpawnHeight;

	//Level Creation
	//Spawnables
	//Eventually Enviromental Objects such as Asteroid and enemies
	public Spawnable[] _spawnables;
	public GameObject _owlPrefab;
	float _owlTimeUntilSpawn;
	public float _owlSpawnRate = 10.0f;
	public float _owlSpawnDistance = 40.0f;
	public int _MinDifficultyForOwls = 5;

	//Waves for Difficulty
	public Wave[] _waveDefinitions;
	public int _waveLoopbackPoint;
	int _curWave;
	float _distanceIntoCurrentWave;

	//speed at which the environment is scrolling
	private float _scrollSpeedMultiplier = 1.0f;
	private float _scrollSpeed;
	//start off at a velocity of x
	public float _initialScrollSpeed = 12.0f;
	//each speed incrementation adds x to the Current speed
	public float _scrollSpeedIncrementPerPeriod = 2.0f;
	//changes the speed every x seconds
	public float _periodLength = 30.0f;
	public float _scrollSpeedDragFactorMaxDelta;

	//Counts Periods (for speed)
	int _curPeriod = 1;
	float _timeSinceLastPeriodChange;

	// Terrain
	// amount of distance at which we start allowing
	public float _terrainSpawnDistance = 200.0f;
	// terrain chunk types
	public TerrainSet[] _terrainSets;
	public int[] _terrainSetOrder; // Will loop at the end of the array, and start back at the beginning.
	int _terrainSetCurrent;
	int _terrainSetOrderIndex;

	int _terrainChunksSpawned;

	// All spawned terrain chunks alive on the screen
	Dictionary<TerrainChunk, Transform> _terrainChunks = new Dictionary<TerrainChunk, Transform>();

	// Intro objects are on screen before we start spawning level stuff
	public SIntroObject[] _introObjects;

	bool _startingUp = true;
	bool _wantToGo;
	public float _introObjectRemoveDistance = -10.0f;
	Dictionary<GameObject, Spawnable.Instance> _introObjectList = new Dictionary<GameObject, Spawnable.Instance>(); // Internally "Owl-flight" objects are set to behave as intro objects
	GameObjectPool _introObjectPool;

	// angle directly twoards the screen
	public float _scrollAngle = 10.0f;
	private Vector3 _scrollDirection = Vector3.zero;

	float _distanceTraveled = 0.0f;
	bool _paused = true;
	bool _scrollingPaused;
	private Vector2 _groundTextureOffset = Vector2.zero;

	public MeshRenderer _groundMesh;

	float _slidingGroundScalar; // The increment that should be sent to the shader to make it slide at the rate the spawns scrolls downwards.

	int _screenSleepTimeout;

	private float _boostTimeRemaining = 0.0f;
	private float _boostTimeDuration = 0.0f;
	private float _boostTimeRamp = 0.25f;
	private float _boostAmount = 3.0f;

	public Vector3 offsetForChunks = Vector3.zero;
	public Vector3 offsetForBackgrounds = Vector3.zero;

	public float initialMoveOffset = 10.0f;

	private ChunkInstance _CurrentChunk = new ChunkInstance();	
	private ChunkInstance _CurrentBackground = new ChunkInstance();

	private int _lastChunkID = -1;

	private float _distanceLeftBeforeDelete = 0.0f;
	private class ChunkInstance{
		public GameObject Obj;
		public Transform Trans;
		public float distanceRemainingBeforeNewSpawn;
	}

	public GameObject[] BackgroundObjectList;
	public ChunkList[] ChunkObjectList;

	private int _DifficultyCounter = 0;

	private GameObject _OldChunk = null;
	#endregion
}
