/*
 * Drives a character's Animator for battle and lobby scenes and, when the static Ragdoll flag is
 * set, can turn the character into a physics ragdoll. SetAnimationType records a weapon style, and
 * StartAnimation plays the matching idle state once per change; InLobby picks the lobby idle over
 * the fight idle. Callers write index, and Update hands it to the Animator's animIndex parameter
 * only while an idle state is current, then clears it. SetImpulse has to run before an index of 4
 * reaches Update in a fight idle, because the ragdoll push uses the direction, power and body part
 * it stores.
 */
using UnityEngine;
using System;

public class BattleScene : MonoBehaviour
{

	/// <summary>
	/// Read in Start, so it must be set before the component starts; when false, Start drops the
	/// Rigidbodies array and Update skips the ragdoll branch.
	/// </summary>
	public static bool Ragdoll = false;
	
	public Animator Anim;

	/// <summary>
	/// One-shot Animator request: Update resets it to 0 after any frame spent in an idle state, so
	/// each value is consumed once.
	/// </summary>
	public int index = 0;

	int oldIndex = 0;

	AnimationTypes CurrentAnimationType = AnimationTypes.OneHandSword;
	/// <summary>
	/// Starting at Null makes the first StartAnimation call always play an idle state.
	/// </summary>
	AnimationTypes OldAnimationType = AnimationTypes.Null;

	public Action   HitAction;
	public Action   PreHitAction;

	
	/// <summary>
	/// These hashes are compared with the full-path hash from GetCurrentAnimatorStateInfo, so the
	/// layer prefix has to match the controller's state path.
	/// </summary>
	static int idle1State = Animator.StringToHash("Base Layer.Idle1");
	static int idle1StateGSword = Animator.StringToHash("Base Layer.Idle_Fight_GSword");
	
	static int idleLobby1State = Animator.StringToHash("Base Layer.idle_lobby");
	static int idleLobby1StateGSword = Animator.StringToHash("Base Layer.Idle_lobby_GSword");
	
	static int idle2State = Animator.StringToHash("Base Layer.Idle2");
	static int idleAction1State = Animator.StringToHash("Base Layer.IdleAction1");

	static int runState = Animator.StringToHash("Base Layer.Run");
	static int dollBattleIdleState = Animator.StringToHash("Base Layer.IdleFight01");

	public bool InLobby = false;

	AnimatorStateInfo baseState;
	
	
	protected Rigidbody[] Rigidbodies;
	protected MeshCollider[] MeshColliders;
	
	/// <summary>
	/// Default push strength; SetImpulse overwrites it.
	/// </summary>
	float impulsePower = 2000;
	
	Vector3 impulseDir;
	
	Rigidbody impulseBodyPart;
	
	float timer = 0;

	void Start()
	{
		// All child bodies start kinematic so that animation, not physics, moves the skeleton
		// until Update switches to ragdoll.
		Rigidbodies =  gameObject.GetComponentsInChildren<Rigidbody>();
		
		if (Ragdoll)
		{
			MeshColliders = gameObject.GetComponentsInChildren<MeshCollider>();
		}
		
		if (Ragdoll)
		{
			for (int i = 0; i < Rigidbodies.Length; i++)
			{
				Rigidbodies[i].isKinematic = true;
			}
		}
		else
		{
			for (int i = 0; i < Rigidbodies.Length; i++)
			{
				Rigidbodies[i].isKinematic = true;
			}
			// Without ragdoll the array is released; Update tests Ragdoll before it reads the
			// array's length.
			Rigidbodies = null;
		}
	}

	void OnEnable()
	{
		if (InLobby)
		{
			// Replays the lobby idle each time the object is re-enabled in the lobby.
			Anim.Play(CurrentAnimationType == AnimationTypes.OneHandSword ? idleLobby1State : idleLobby1StateGSword);
		}
	}

	public void StartAnimation()
	{
		// Repeated calls with an unchanged type do nothing, so the idle is not restarted.
		if (OldAnimationType != CurrentAnimationType)
		{
			OldAnimationType = CurrentAnimationType;

			switch (CurrentAnimationType)
			{
				case AnimationTypes.OneHandSword:
					if (InLobby)
					{
						Anim.Play(idleLobby1State);
					}
					else
					{
						Anim.Play(idle1State);
					}
					break;

				case AnimationTypes.TwoHandSword:
					if (InLobby)
					{
						Anim.Play(idleLobby1StateGSword);
					}
					else
					{
						Anim.Play(idle1StateGSword);

					}
					break;
			}
		}
	}
	
	public void SetAnimationType(AnimationTypes type)
	{
		CurrentAnimationType = type;
	}

	public void HitEvent()
	{
		if (HitAction != null)
		{
			// The callback is cleared after it runs, so each assigned action fires at most once.
			HitAction();
			HitAction = null;
		}
	}

	public void PreHitEvent()
	{
		if (PreHitAction != null)
		{
			PreHitAction();
			PreHitAction = null;
		}
	}


	void StepSound()
	{
		// The integer Random.Range excludes its upper bound, so the suffix is 1, 2 or 3.
		audio.PlayOneShot(Sounds.GetSound("pl_step" + UnityEngine.Random.Range(1, 4)), StartGame.SoundVolume);
	}
	
	Rigidbody GetBodyPart(string partName)
	{
		// Linear search by GameObject name that returns null when nothing matches; it needs
		// Rigidbodies, which Start leaves null when Ragdoll is off.
		for (int i = 0; i < Rigidbodies.Length; i++)
		{
			if (Rigidbodies[i].name == partName)
			{
				return Rigidbodies[i];
			}
		}
		
		return null;
	}
	
	public void SetImpulse(Vector3 dir, int bodyPart, float power)
	{
		// Each axis gets its own random factor in [0.8, 1.0]; for example, dir (0, 0, 10) yields a
		// z between 8 and 10.
		impulseDir.x = dir.x * (0.8f + UnityEngine.Random.value * 0.2f);
		impulseDir.y = dir.y * (0.8f + UnityEngine.Random.value * 0.2f);
		impulseDir.z = dir.z * (0.8f + UnityEngine.Random.value * 0.2f);
		impulsePower = power;
		
		// The code picks the bone that gets the extra push; any code outside 0–5 leaves the
		// previously chosen part in place.
		if (bodyPart == 2)
		{
			impulseBodyPart = GetBodyPart(UnityEngine.Random.Range(0, 2) == 0 ? "BRoot_SpA01" : "Bn_SpC01");
		}
		else if (bodyPart == 1)
		{
			impulseBodyPart = GetBodyPart("Bn_Head01");
		}
		else if (bodyPart == 0)
		{
			impulseBodyPart = GetBodyPart(UnityEngine.Random.Range(0, 2) == 0 ? "Bn_L_Arm_A01" : "Bn_L_Arm_B01");

		}
		else if (bodyPart == 3)
		{
			impulseBodyPart = GetBodyPart(UnityEngine.Random.Range(0, 2) == 0 ? "Bn_R_Arm_A01" : "Bn_R_Arm_B01");

		}
		else if (bodyPart == 5)
		{
			impulseBodyPart = GetBodyPart(UnityEngine.Random.Range(0, 2) == 0 ? "Bn_L_Thigh01" : "Bn_L_Thigh01");

		}
		else if (bodyPart == 4)
		{
			impulseBodyPart = GetBodyPart(UnityEngine.Random.Range(0, 2) == 0 ? "Bn_R_Thigh01" : "Bn_R_Thigh01");

		}
	}

    void Update()
    {
		baseState = Anim.GetCurrentAnimatorStateInfo(0);
		
		if (baseState.nameHash == idle1State || baseState.nameHash == idle1StateGSword)
		{
			// Index 4 in a fight idle triggers the ragdoll: the Animator stops, active mesh
			// colliders are enabled, and every body is released and pushed.
			if (index == 4 && Ragdoll && Rigidbodies.Length > 0)
			{
				Anim.enabled = false;
				
				for (int i = 0; i < MeshColliders.Length; i++)
				{
					if (MeshColliders[i].gameObject.activeSelf)
					{
						MeshColliders[i].enabled = true;
					}
				}
				
				for (int i = 0; i < Rigidbodies.Length; i++)
				{
					Rigidbodies[i].isKinematic = false;
					// Every body gets a small push; with power 2000 that is 100 plus 0–99, so
					// 100–199 times the direction.
					Rigidbodies[i].AddForce(impulseDir * (impulsePower/20.0f + UnityEngine.Random.Range(0, 100)));
				}
				
				if(impulseBodyPart != null)
				{
					// The chosen part gets the full power plus 0–999 on top of the shared push.
					impulseBodyPart.AddForce(impulseDir * (impulsePower + UnityEngine.Random.Range(0, 1000)));
				}
			}
			
			Anim.SetInteger("animIndex", index);
			index = 0;
		}
		if (baseState.nameHash == idleLobby1State || baseState.nameHash == idleLobby1StateGSword)
		{
			if (InLobby)
			{
				timer += Time.deltaTime;
				
				// The threshold of 50–99 seconds is drawn again every frame, so the moment an idle
				// action fires varies; it only fires when no request is pending, picks index 10 or
				// 11, and restarts the timer.
				if (baseState.nameHash == idleLobby1State && timer > UnityEngine.Random.Range(50, 100)
					&& index == 0)
				{
					if (UnityEngine.Random.Range(0, 2) == 1)
					{
						index = 10;
					}
					else
					{
						index = 11;
					}
					timer = 0;
				}
			}
			
			// Lobby idles forward and clear index the same way the fight idles do.
			Anim.SetInteger("animIndex", index);
			index = 0;
		}
    }

	public enum AnimationTypes : int
	{
		Null,
		OneHandSword,
		TwoHandSword,
	}
}
