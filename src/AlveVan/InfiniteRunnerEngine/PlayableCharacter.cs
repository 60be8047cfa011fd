using UnityEngine;

namespace AlveVan.InfiniteRunnerEngine
{
	/// <summary>
	/// Base character for the runner. Power-up timers count down in FixedUpdate, ground contact is
	/// tracked from collisions, and the control hooks are empty virtuals for subclasses to
	/// override.
	/// </summary>
	public class PlayableCharacter : MonoBehaviour
	{
		#region Attributes
        #region Public
        /// <summary>
        /// True if you want to use the default mecanim animation (based on a parameter called "Grounded" and another one called "VerticalSpeed")
        /// </summary>
        public bool UseDefaultMecanim = true;

        /// <summary>
        /// True if we want to reset the player's position (always on the same x coordinate)
        /// </summary>
        public bool ShouldResetPosition = true;

        /// <summary>
        /// The speed at which we reset the position
        /// </summary>
        public float ResetPositionSpeed = 0.5f;
        #endregion

        #region Protected
        private bool _showMagnet;
        /// <summary>
        /// QAchieve is told only on a real change, but the magnet visual is set on every
        /// assignment. This needs activeMagnet, which Initialize loads.
        /// </summary>
        public bool showMagnet { get { return _showMagnet; } set
            {
                if (_showMagnet != value)
                {
                    QAchieve.Instance.activeMagnet = value;
                }
                _showMagnet = value;
                activeMagnet.gameObject.SetActive(_showMagnet);
                
            } }

        private float _magnetEnds;
        public float magnetEndsMax;
        public float slowMoEndsMax;
        public float magnetEnds
        {
            get
            {
                return _magnetEnds;
            }
            // This clamps to 0 and always shows the magnet, even for 0. UpdateAnimator decrements
            // the backing field directly so the ticking timer does not keep forcing the magnet on.
            // The following tick with a value of 0 or less hides it.
            set
            {
                _magnetEnds = value;
                if (_magnetEnds < 0)
                {
                    _magnetEnds = 0;
                }
                showMagnet = true;
            }
        }
        private float _slowMoEnds;
        /// <summary>
        /// This clamps to 0. UpdateAnimator decrements through this setter, so the timer never goes
        /// negative.
        /// </summary>
        public float slowMoEnds
        {
            get
            {
                return _slowMoEnds;
            }
            set
            {
                _slowMoEnds = value;
                if (_slowMoEnds <= 0)
                {
                    _slowMoEnds = 0;
                }
            }
        }

        bool _showGun;
        int _gunIndex;
        public bool showGun
        {
            get
            {
                return _showGun;
            }
            set
            {
                // Every assignment of true reports the gun index again, even if the gun was
                // already shown.
                if (value)
                {
                    QAchieve.Instance.ActivateGunIndex(gunIndex);
                }
                if (_showGun != value)
                {
                    QAchieve.Instance.activeGun = value;
                }
                _showGun = value;
                // "Gun" is played on both show and hide. "GunEnd" is cleared only when showing.
                _activeGunAnimator.Play("Gun");
                activeGun[gunIndex].gameObject.SetActive(_showGun);
                if (_showGun)
                {
                    _activeGunAnimator.SetBool("GunEnd", false);
                }
            }
        }

        /// <summary>
        /// The power-up flags are cleared so QAchieve does not keep them after the character is
        /// gone. Destroy runs both OnDisable and OnDestroy, so the reset happens twice.
        /// </summary>
        private void OnDisable()
        {
            QAchieve.Instance.activeGun = false;
            QAchieve.Instance.activeShield = false;
            QAchieve.Instance.activeMagnet = false;
        }
        private void OnDestroy()
        {
            QAchieve.Instance.activeGun = false;
            QAchieve.Instance.activeShield = false;
            QAchieve.Instance.activeMagnet = false;
        }


        /// <summary>
        /// Valid values are 0 to 2, matching the three entries in activeGun. Setting the current
        /// index again does nothing, so it neither hides nor re-shows a gun.
        /// </summary>
        public int gunIndex
        {
            get
            {
                return _gunIndex;
            }
            set
            {
                if (_gunIndex != value)
                {
                    _gunIndex = value;

                    if (_gunIndex != 0)
                    {
                        activeGun[0].gameObject.SetActive(false);
                    }
                    if (_gunIndex != 1)
                    {
                        activeGun[1].gameObject.SetActive(false);
                    }
                    if (_gunIndex != 2)
                    {
                        activeGun[2].gameObject.SetActive(false);
                    }

                    // The animator is taken for the new gun first, so showGun plays on it.
                    _activeGunAnimator = activeGun[_gunIndex].GetComponent<Animator>();
                    showGun = true;

                }
            }
        }

        /// <summary>
        /// This extends the remaining time and makes the new total the maximum, so the GUI bar
        /// restarts from full. For example, 10 s left plus 35 gives 45, with a max of 45.
        /// </summary>
        public void addGunEnds(float duration)
        {
            _gunEnds += duration;
            gunEndsMax = _gunEnds;
        }

		private float _gunEnds;
        public float gunEndsMax;
        /// <summary>
        /// A value of -1 shows the gun, sets the timer to 0 and sets the "GunReset" trigger. Any
        /// other nonzero value shows the gun, and 0 hides it.
        /// </summary>
        public float gunEnds
        {
            get
            {
                return _gunEnds;
            }
            set
            {
                _gunEnds = value;
                if (value == -1)
                {
                    showGun = true;
                    _gunEnds = 0;
                    _activeGunAnimator.ResetTrigger("GunReset");
                    _activeGunAnimator.SetTrigger("GunReset");
                }
				else if (value != 0)
                {
                    showGun = true;
                }
                else
                {
                    showGun = false;
                }
            }
        }

        private int _shieldCharges;
        public int shieldChargesMax { get; set; }
        /// <summary>
        /// The old value is compared before it is overwritten. A drop of exactly one counts an
        /// obstacle destroyed, and any drop plays the hit sound. Scale is charges / 10 + 0.7, so 2
        /// charges give 0.9 and 10 give 1.7. Negative input clamps to 0 and hides the shield.
        /// </summary>
        public int shieldCharges { get { return _shieldCharges; } set
            {
                    if (_shieldCharges - value == 1)
                    {
                        QAchieve.Instance.obstaclesDestroyedWithShield++;
                    }

                if (_shieldCharges > value)
                {
                    soundManager.PlayShieldHit();
                }
                if (_shieldCharges != value)
                {
                    QAchieve.Instance.activeShield = value > 0;
                }
                // At a full shield the "ActiveShield" animation replays unless the scale is
                // already 1.7, which is 10 charges.
                _shieldCharges = value; if (shieldChargesMax == _shieldCharges) { activeShield.gameObject.SetActive(true); if (activeShield.transform.localScale != Vector3.one * 1.7f) _activeShieldAnimator.Play("ActiveShield"); } else if (_shieldCharges <= 0) { _shieldCharges = 0; activeShield.gameObject.SetActive(false); }
                activeShield.transform.localScale = Vector3.one * (_shieldCharges / 10f + .7f);
                if (GUIManager.Instance != null)
                {
                    GUIManager.Instance.UpdateShieldTime((float)_shieldCharges / (float)shieldChargesMax);
                }
            } }

        /// <summary>
        /// True if the player is currently grounded
        /// </summary>
        public bool IsGrounded { get { return _grounded; } }
        #endregion
        #region Protected
        /// <summary>
        /// The initial position of the player
        /// </summary>
        protected Vector3 _initialPosition;

        /// <summary>
        /// True if the player is currently grounded
        /// </summary>
        protected bool _grounded;
       
        /// <summary>
        /// A reference to the RigidbodyInterface component
        /// </summary>
        protected RigidbodyInterface _rigidbodyInterface;

        /// <summary>
        /// A reference to the character's Animator component
        /// </summary>
        protected Animator _animator;

        protected Animator _activeGunAnimator;
        protected Animator _activeShieldAnimator;



        protected Transform activeMagnet;
        protected Transform activeShield;
        protected Transform[] activeGun;

        [HideInInspector]
        public Transform activeGunnerCat;
        [HideInInspector]
        public Transform activeHookerCat;
        [HideInInspector]
        public Transform activeScalerCat;
        [HideInInspector]
        public Transform activeHealerCat;

        //check if gunEnds has started end animation
        private bool gunEndLaunched;

        public GameObject BloodExplosionObjects;
        public GameObject VeganExplosionObject;

        #endregion
        #endregion
        protected SoundManager soundManager;

        #region Initialization
        /// <summary>
        /// On awake, we initialize our various components
        /// </summary>
        protected virtual void Awake()
        {
            Initialize();
        }

        /// <summary>
        /// Grabs the various components we need
        /// </summary>
        protected virtual void Initialize()
        {
            _rigidbodyInterface = GetComponent<RigidbodyInterface>();
            _animator = GetComponent<Animator>();

            // Without a RigidbodyInterface, loading, the sound manager lookup and CheckBonus are
            // all skipped.
            if (_rigidbodyInterface == null)
                return;
            
            // The active objects are loaded only once, on the first call.
            if (activeMagnet == null)
            {
                ActiveLoader loader = transform.GetComponent<ActiveLoader>();
                if(loader != null)
                {
                    activeGun = new Transform[3];//since we have more than one gun
                    loader.GetActiveComponents();
                    activeMagnet = loader.activeMagnet.transform;
                    activeMagnet.gameObject.SetActive(false);

                    activeShield = loader.activeShield.transform;
                    _activeShieldAnimator = activeShield.GetComponent<Animator>();
                    activeShield.gameObject.SetActive(false);

                    activeGun[0] = loader.activeGun.transform;
                    activeGun[1] = loader.activeGun1.transform;
                    activeGun[2] = loader.activeGun2.transform;

                    // The animator is taken for the default index 0 before any gunIndex change, so
                    // showGun can run before a gun is chosen.
                    _activeGunAnimator = activeGun[gunIndex].GetComponent<Animator>();
                    activeGun[0].gameObject.SetActive(false);
                    activeGun[1].gameObject.SetActive(false);
                    activeGun[2].gameObject.SetActive(false);

                    activeGunnerCat = loader.activeGunnerCat.transform;
                    // Each sidekick gets a back-reference and starts hidden. CheckBonus may enable
                    // one of them.
                    activeGunnerCat.GetComponent<CatWithPistol>().player = this;
                    activeGunnerCat.gameObject.SetActive(false);

                    activeHookerCat = loader.activeHookerCat.transform;
                    activeHookerCat.GetComponent<CatWithGrappplingHook>().player = this;
                    activeHookerCat.gameObject.SetActive(false);

                    activeScalerCat = loader.activeScalerCat.transform;
                    activeScalerCat.GetComponent<CatWithScaleGun>().player = this;
                    activeScalerCat.gameObject.SetActive(false);

                    activeHealerCat = loader.activeHealerCat.transform;
                    activeHealerCat.GetComponent<CatWithHealingGun>().player = this;
                    activeHealerCat.gameObject.SetActive(false);
                }
            }

            if (soundManager == null)
            {
                // The sound manager is found by object name. A fallback object is created so
                // that PlayShieldHit and PlayCharacterDestroy always have a target.
                GameObject sm = GameObject.Find("SoundManager");
                if (sm == null)
                {
                    soundManager = new GameObject("SoundManager").AddComponent<SoundManager>();
                }
                else
                {
                    soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
                }
            }

            // This must come last because the bonuses use the guns, shield, cats and sound manager
            // loaded above.
            CheckBonus();
        }
        #endregion

        #region FixedUpdate, Update, LateUpdate

        /// <summary>
        /// ResetPosition uses only the x of this position.
        /// </summary>
        public virtual void SetInitialPosition(Vector3 initialPosition)
		{
			_initialPosition = initialPosition;
		}

        /// <summary>
        /// On fixed update we update the animator and reset the position
        /// </summary>
        protected virtual void FixedUpdate()
        {
            UpdateAnimator();
            ResetPosition();
        }
               

        /// <summary>
        /// Updates the power-up timers and the animator based on the player's current state
        /// </summary>
        protected virtual void UpdateAnimator()
        {
            if (magnetEnds > 0)
            {
                // The backing field is used here so the setter does not re-show the magnet. The
                // bar shows remaining / max.
                _magnetEnds -= Time.fixedDeltaTime;
                GUIManager.Instance.UpdateMagnetTime(_magnetEnds/magnetEndsMax);
            }
            else
            {
                showMagnet = false;
            }

            if (slowMoEnds > 0)
            {
                slowMoEnds -= Time.fixedDeltaTime;
            }
            else if (GameManager.Instance != null && GameManager.Instance.Status != GameManager.GameStatus.Paused)
            {
                // Once slow motion is over, the time scale moves 5% of the way back to 1 each
                // tick, for example 0.5 to 0.525, and snaps to 1 above 0.99. This is skipped while
                // paused so the pause time scale is kept.
                if (Time.timeScale <= .99f)
                {
                    Time.timeScale = Mathf.Lerp(Time.timeScale, 1, .05f);
                }
                else
                {
                    Time.timeScale = 1;
                }
            }
            if (GUIManager.Instance != null)
            {
                GUIManager.Instance.UpdateSlowMoTime(slowMoEnds / slowMoEndsMax);
            }

            if (_gunEnds > 0)
            {
                _gunEnds -= Time.fixedDeltaTime;
            }
            // The end animation starts once, when 5 s or less remain. gunEndLaunched stops it from
            // repeating.
            if (!gunEndLaunched && gunEnds > 0 && gunEnds - 5 <= 0)
            {
                _activeGunAnimator.SetBool("GunEnd", true);
                gunEndLaunched = true;
            }
            if (GUIManager.Instance != null)
            {
                // The bar reaches 0 with 4 s still left. With a max of 35, 35 s remaining shows
                // 31/35 and 4 s shows 0, and it goes negative after that.
                GUIManager.Instance.UpdateGunTime((_gunEnds - 4) / gunEndsMax);
            }
            // The gun is turned off only after the end animation has started. Setting gunEnds = 0
            // goes through the setter, which hides the gun again.
            if (gunEndLaunched && gunEnds <= 0)
            {
                showGun = false;
                gunEnds = 0;
                gunEndLaunched = false;
            }
            
            if (UseDefaultMecanim)
            {
                UpdateAllMecanimAnimators();
            }
        }

        /// <summary>
        /// Updates the animators with common parameters for both mecanim modes.
        /// </summary>
        protected virtual void UpdateAllMecanimAnimators()
        {
            DerbyTools.UpdateAnimatorBool(_animator, "Grounded", IsGrounded);
            DerbyTools.UpdateAnimatorFloat(_animator, "VerticalSpeed", _rigidbodyInterface.Velocity.y);
        }

        /// <summary>
        /// This method resets the position of the player every fixed update
        /// </summary>
        protected virtual void ResetPosition()
        {
            if ((ShouldResetPosition) && (IsGrounded))
            {
                // This is a proportional pull toward the start x, applied only while grounded,
                // with y and z velocity kept. Being 2 units behind at speed 0.5 gives 1 unit/s.
                _rigidbodyInterface.Velocity = new Vector3((_initialPosition.x - transform.position.x) * ResetPositionSpeed, _rigidbodyInterface.Velocity.y, _rigidbodyInterface.Velocity.z);
            }
        }

        /// <summary>
        /// This reads the current character's stats and needs LevelManager and GUIManager
        /// instances.
        /// </summary>
        void CheckBonus()
        {
            int chance = 0;
            switch (LevelManager.Instance.currentChar.stats.spawnBonus)
            {
                case SpawnBonus.CatGunner:
                    GUIManager.Instance.UpdateCatTime(1);
                    activeGunnerCat.gameObject.SetActive(true);
                    break;
                case SpawnBonus.CatMagnet:
                    GUIManager.Instance.UpdateCatTime(1);
                    activeHookerCat.gameObject.SetActive(true);
                    break;
                case SpawnBonus.CatScaler:
                    GUIManager.Instance.UpdateCatTime(1);
                    activeScalerCat.gameObject.SetActive(true);
                    break;
                case SpawnBonus.Gun:
                    // This shows the gun at the current index before a random index is chosen. If
                    // the pick equals the current index, gunIndex does nothing and that gun stays
                    // visible.
                    gunEnds = 35;
                    gunEndsMax = gunEnds;
                    //Select random gun
                    chance = UnityEngine.Random.Range(0, 100);
                    if (chance < 33)
                    {
                    gunIndex = 0;
                    }
                    else if (chance < 66)
                    {
                    gunIndex = 1;
                    }
                    else
                    {
                    gunIndex = 2;
                    }
                    
                    break;
                case SpawnBonus.Magnet:
                    magnetEnds = LevelManager.Instance.currentChar.stats.magnetDuration;
                    magnetEndsMax = LevelManager.Instance.currentChar.stats.magnetDuration;
                    break;
                case SpawnBonus.Shield:
                    // The max is set before the charges so the setter sees a full shield and shows
                    // it.
                    shieldChargesMax = 2;
                    shieldCharges = 2;
                    break;
                case SpawnBonus.RandomCat:
                    GUIManager.Instance.UpdateCatTime(1);
                    //Select random side kick for 4 players game (not 3 deadly ones)
                    chance = UnityEngine.Random.Range(0, 100);
                    if (chance < 25)
                    {
                        activeHookerCat.gameObject.SetActive(true);
                    }
                    else if (chance < 50)
                    {
                        activeScalerCat.gameObject.SetActive(true);
                    }
                    else if (chance < 75)
                    {
                        activeGunnerCat.gameObject.SetActive(true);
                    }
                    else if (GameManager.Instance.CurrentLives < GameManager.Instance.TotalLives)
                    {
                        activeHealerCat.gameObject.SetActive(true);
                    }
                    else
                    {
                        activeHookerCat.gameObject.SetActive(true);
                    }
                    break;
            }
        }

        #endregion

        #region Controls

        /// <summary>
        /// Called when we press the main action button.
        /// </summary>
        public virtual void MainActionStart()
		{

		}

		/// <summary>
		/// Called when we release the main action button
		/// </summary>
		public virtual void MainActionEnd()
		{
						
		}

		/// <summary>
		/// Called when we're pressing the main action button
		/// </summary>
		public virtual void MainActionOngoing()
		{
					
		}

		/// <summary>
		/// Triggers when the down movement starts
		/// </summary>
		public virtual void DownStart()
		{

		}

		/// <summary>
		/// Triggers when the down movement stops
		/// </summary>
		public virtual void DownEnd()
		{
						
		}

		/// <summary>
		/// Triggers while the player is holding the down movement button
		/// </summary>
		public virtual void DownOngoing()
		{
					
		}

		/// <summary>
		/// Triggers when the up movement starts
		/// </summary>
		public virtual void UpStart()
		{

		}

		/// <summary>
		/// Triggers when the up movement stops
		/// </summary>
		public virtual void UpEnd()
		{
						
		}

		/// <summary>
		/// Triggers while the player is holding the up movement button
		/// </summary>
		public virtual void UpOngoing()
		{
				
		}

		/// <summary>
		/// Triggers when the left movement starts
		/// </summary>
		public virtual void LeftStart()
		{

		}

		/// <summary>
		/// Triggers when the left movement stops
		/// </summary>
		public virtual void LeftEnd()
		{
						
		}

		/// <summary>
		/// Triggers while the player is holding the left movement button
		/// </summary>
		public virtual void LeftOngoing()
		{
					
		}

		/// <summary>
		/// Triggers when the right movement starts
		/// </summary>
		public virtual void RightStart()
		{

		}

		/// <summary>
		/// Triggers when the right movement stops
		/// </summary>
		public virtual void RightEnd()
		{
						
		}

		/// <summary>
		/// Triggers while the player is holding the right movement button
		/// </summary>
		public virtual void RightOngoing()
		{

		}
        #endregion

        #region Death
        string trigger;
		public virtual void Disable()
		{
			this.gameObject.SetActive(false);
		}

        /// <summary>
        /// Above y 6.3 or below -5.7, there is an 11-in-20 chance of "falldown" or "bottom". A
        /// standard trigger replaces it when none was picked, or with a 50% chance otherwise.
        /// </summary>
        public void BloodExplosion()
        {
            trigger = string.Empty;
            if (transform.position.y > 6.3f)
            {
                if (Random.Range(0, 20) >= 9)
                {
                    trigger = "falldown";
                }
            }
            else
            {
                if (transform.position.y < -5.7f)
                {
                    if (Random.Range(0, 20) >= 9)
                    {
                        trigger = "bottom";
                    }
                }
            }
            if ((trigger == string.Empty) || (Random.Range(0, 100) >= 50))
            {
                // With an exclusive max, the result is 0 to 4, giving "standard0" to "standard4".
                int rand = Random.Range(0, 5);
                if (rand < 0)
                {
                    rand = 0;
                }
                else if (rand > 4)
                {
                    rand = 4;
                }
                trigger = "standard" + rand.ToString();
            }

            // With no prefab assigned, the trigger is picked but nothing is spawned.
            if (BloodExplosionObjects == null)
            {
                return;
            }

            GameObject temp = Instantiate(BloodExplosionObjects);
            temp.GetComponent<Animator>().SetTrigger(trigger);
            temp.transform.position = transform.position;
        }

        public void VeganExplosion()
        {
            if (VeganExplosionObject == null)
            {
                return;
            }

            GameObject temp = Instantiate(VeganExplosionObject);
            temp.transform.position = transform.position;
        }

        /// <summary>
        /// Called when the player dies 
        /// </summary>
        public virtual void Die()
        {
            // The cloud-save blood setting chooses between the blood and bloodless effects.
            if (PainServiceIntegration.instance.CurrentCloudSave.isBloodOn)
            {
                BloodExplosion();
            }
            else
            {
                VeganExplosion();
            }
            // This is reset before Destroy, which also clears the QAchieve power-up flags through
            // OnDisable and OnDestroy.
            QAchieve.Instance.obstaclesOnSingleLife = 0;

            soundManager.PlayCharacterDestroy();

            Destroy(gameObject);
        }
        #endregion

        #region Collision detection
        /// <summary>
        /// Triggers when a 2D object enters into a collision with the player
        /// </summary>
        /// <param name="collidingObject">a collider2D</param>
        protected virtual void OnCollisionEnter2D(Collision2D collidingObject)
        {
            CollisionEnter(collidingObject.collider.gameObject);
        }

        /// <summary>
        /// Called when a 2D object exits a collision with the player
        /// </summary>
        /// <param name="collidingObject"></param>
        protected virtual void OnCollisionExit2D(Collision2D collidingObject)
        {
            CollisionExit(collidingObject.collider.gameObject);
        }
        
        /// <summary>
        /// Triggers when a 3D object enters into a collision with the player
        /// </summary>
        /// <param name="collidingObject">a collider</param>
        protected virtual void OnCollisionEnter(Collision collidingObject)
        {
            CollisionEnter(collidingObject.collider.gameObject);
        }

        /// <summary>
        /// Called when a 3D object exits a collision with the player
        /// </summary>
        /// <param name="collidingObject"></param>
        protected virtual void OnCollisionExit(Collision collidingObject)
        {
            CollisionExit(collidingObject.collider.gameObject);
        }

        protected virtual void CollisionEnter(GameObject collidingObject)
        {
            // Ground is matched by layer name, and only ground contacts change state.
            if (collidingObject.layer == LayerMask.NameToLayer("Ground"))
            {
                //checking if it is cloud platform
                if (collidingObject.tag == "Sky")
                {
                    // This is 180 on "Sky"-tagged platforms and 0 on other ground. It is updated
                    // only on ground contact.
                    cloudExpoDirection = 180;
                }
                else
                {
                    cloudExpoDirection = 0;
                }
                _grounded = true;
            }
        }


        protected virtual void CollisionExit(GameObject collidingObject)
        {
            if (collidingObject.layer == LayerMask.NameToLayer("Ground"))
            {
                // Grounded is a single flag, not a count, so leaving any ground collider clears
                // it.
                _grounded = false;
            }
        }
        protected float cloudExpoDirection;
        #endregion
    }
}
