/*
 * Drives the player on a 2D plane: horizontal running, jumping with hand-rolled gravity, mouse
 * aiming and timed dashes. Update handles the pause key, then stops if PlayerHealthHandler reports
 * death. After that it runs either the dash step or the normal move-and-look steps, and finally
 * pins z to 0. The look step stores lookPos each frame. LookDir and DashInLookDir read it, so a
 * dash heads toward wherever the mouse was on the last non-dash frame.
 */
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using System.Collections.Generic;

[System.SerializableAttribute]
public class PlayerMovementController : MonoBehaviour
{
	public float movementSpeed = 5f;
	public float jumpSpeed = 20f;
	public float fallSpeed = 10f;
	public float chestHeight = 1f;
	public GameObject playerModel;
	public GroundDetector groundDetector;
	public RandomSoundPlayer randomGruntSounds;
	/// <summary>
	/// Vertical speed kept between frames; set to jumpSpeed on a jump and eased toward -fallSpeed
	/// while airborne.
	/// </summary>
	float airYSpeed;
	Vector3 lastMoveDir = Vector3.zero;
	Vector3 lookPos;
	bool isDashing;
	Vector3 dashVelocity = Vector3.zero;
	CharacterController charController;
	PlayerAnimation playerAnims;
	PlayerHealthHandler healthHandler;
	public virtual void  Start()
	{
		charController = (CharacterController)GetComponent(typeof(CharacterController));
		playerAnims = (PlayerAnimation)GetComponent(typeof(PlayerAnimation));
		healthHandler = (PlayerHealthHandler)GetComponent(typeof(PlayerHealthHandler));
	}
	
	public virtual void  Update()
	{
		//pause?
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (GameManager.Singleton().IsPaused())
			{
				GameManager.Singleton().UnpauseGame();
			}
			else
			{
				GameManager.Singleton().PauseGame();
			}
		}
		// dead check
		if (healthHandler.IsDead())
		{
			return;
		}

		// While dashing, move and look input are skipped, so there is no gravity and no turning
		// toward the mouse until EndDash.
		if (isDashing)
		{
			DashUpdate();
		}
		else
		{
			HandleMoveInput();
			HandleLookInput();	
		}
		var pos = this.transform.position;
		// Any drift off the z = 0 plane from collisions or the dash is removed each frame.
		pos.z =0;
		this.transform.position = pos;
	}
	
	void  DashUpdate()
	{
		charController.Move(dashVelocity*Time.deltaTime);
		float turnSpeed = 10;
		playerModel.transform.rotation=Quaternion.Slerp(playerModel.transform.rotation, Quaternion.LookRotation(dashVelocity.normalized, Vector3.up), Time.deltaTime*turnSpeed);
	}
	
	void  HandleMoveInput()
	{
		float horizontalInput = Input.GetAxisRaw("Horizontal");
		// The raw axis is turned into a world direction and normalized, so any non-zero input runs
		// at the full movementSpeed.
		Vector3 moveDir = this.transform.TransformDirection(new Vector3(horizontalInput,0,0));
		moveDir = moveDir.normalized;
		Vector3 moveOnPlane = Vector3.zero;
		if (moveDir.magnitude > 0)
		{
			lastMoveDir = moveDir;
			moveOnPlane = moveDir*movementSpeed;
		}
		
		// falling/jumping
		if (!charController.isGrounded || (airYSpeed > 0))
		{
			moveOnPlane.y += airYSpeed;
			// Example: airYSpeed 20, fallSpeed 10, deltaTime 0.02 gives a lerp factor of 0.08, so
			// the speed becomes 20 + (-30 × 0.08) = 17.6.
			airYSpeed = Mathf.Lerp(airYSpeed, -fallSpeed, Time.deltaTime*4);
		}
		else
		{
			// we just landed
			playerAnims.DidLand();
		}
		// jump
		if (IsGrounded())
		{
			if (Input.GetButtonDown ("Jump") || (Input.GetAxisRaw ("Vertical") > 0)) 
			{
				randomGruntSounds.Play();
				airYSpeed = jumpSpeed;
				
				playerAnims.StartCoroutine(playerAnims.DidJump());
			}
		}
		else
		{
			playerAnims.isFalling = true;
		}
		// Speeds are per second, so the vector is scaled to this frame before Move.
		moveOnPlane *= Time.deltaTime;
		charController.Move(moveOnPlane);
		
		// look anims
		if (Mathf.Abs(horizontalInput) > 0.01f)
		{
			// moving
			playerAnims.isRunning=true;
		}
		else
		{
			// not moving
			playerAnims.isRunning=false;
		}
	}
	
	void  HandleLookInput()
	{
		Vector3 chestPos = ChestPos();
		Vector3 mousePos = Input.mousePosition;
		//look per input
		mousePos.z = -Camera.main.transform.position.z;
		lookPos = Camera.main.ScreenToWorldPoint(mousePos);
		
		// The angle is in degrees from +x; for example, the mouse straight above the chest gives
		// 90.
		float angle = Mathf.Atan2(lookPos.y-chestPos.y,lookPos.x-chestPos.x)*Mathf.Rad2Deg;
		playerAnims.SetLookDegreesAngle(angle);
		float turnSpeed = 10;
		
		Vector3 xAng;
		// The model only faces one of two diagonals, right or left, each turned partly toward -z,
		// eased at turnSpeed per second.
		if (lookPos.x > chestPos.x)
		{
			xAng = new Vector3(1, 0, -1);
		}
		else
		{
			xAng = new Vector3(-1, 0, -1);
		}
		playerModel.transform.rotation=Quaternion.Slerp(playerModel.transform.rotation, Quaternion.LookRotation(xAng, Vector3.up), Time.deltaTime*turnSpeed);
		lookPos.z = 0;
	}
	
	public virtual IEnumerator DashInLookDir(float aDashSecs, float aDashSpeed)
	{
		// Velocity is fixed from the look direction at the start; if lookPos equals the chest, the
		// direction is zero and the dash does not move.
		dashVelocity = LookDir()*aDashSpeed;
		isDashing = true;
		yield return new WaitForSeconds(aDashSecs);
		EndDash();
	}
	
	/// <summary>
	/// Public, so a dash can be stopped early; the coroutine still calls this again when its time
	/// runs out.
	/// </summary>
	public virtual void  EndDash()
	{
		isDashing = false;
		dashVelocity = Vector3.zero;
	}
	
	public virtual bool  IsGrounded()
	{
		return groundDetector.onGround;
	}
	
	public virtual Vector3 LookPos()
	{
		return lookPos;
	}
	
	public virtual Vector3 LookDir()
	{
		return (lookPos - ChestPos()).normalized;
	}
	
	public virtual Vector3 ChestPos()
	{
		Vector3 chestPos = this.transform.position;
		chestPos.y += chestHeight;
		return chestPos;
	}
}
