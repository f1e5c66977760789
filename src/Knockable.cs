/// <summary>
/// Knocks a rigidbody away from a point and then sets it upright again. KnockbackFromPos turns on
/// gravity and free rotation, pushes and spins the body, and sends KnockbackStarted. It then waits
/// the knockdown time and sets isGettingUp, so Update eases the rotation toward identity for 0.2 s.
/// Finally it sends KnockbackDone and restores gravity and frozen rotation.
/// </summary>
[System.Serializable]
public class Knockable : UnityEngine.MonoBehaviour
{
    private bool isGettingUp;

    public virtual System.Collections.IEnumerator KnockbackFromPos(UnityEngine.Vector3 aPos, float aKnockback, float aKnockSecs)
    {
        // Without a rigidbody the coroutine ends at once and does nothing.
        if (this.rigidbody)
        {
            var theGetUpTime = 0.2f;
            var theUsedGravity = this.rigidbody.useGravity;
            this.rigidbody.useGravity = true;
            this.rigidbody.isKinematic = false;
            this.rigidbody.freezeRotation = false;
            this.rigidbody.AddForce((transform.position - aPos).normalized * aKnockback);
            this.rigidbody.angularVelocity = UnityEngine.Random.onUnitSphere * 10;
            this.SendMessage("KnockbackStarted");
            yield return new UnityEngine.WaitForSeconds(aKnockSecs);
            this.isGettingUp = true;
            // With aKnockSecs 1, the whole sequence lasts 1.2 s.
            yield return new UnityEngine.WaitForSeconds(theGetUpTime);
            this.isGettingUp = false;
            this.SendMessage("KnockbackDone");
            this.rigidbody.useGravity = theUsedGravity;
            this.rigidbody.angularVelocity = UnityEngine.Vector3.zero;
            this.rigidbody.freezeRotation = true;
            this.transform.rotation = UnityEngine.Quaternion.identity;
        }
    }

    public virtual void Update()
    {
        if (this.isGettingUp)
            this.transform.rotation = UnityEngine.Quaternion.Slerp(this.transform.rotation, UnityEngine.Quaternion.identity, UnityEngine.Time.deltaTime * 10);
    }
}
