/*
 * Time items add 100 points and start a coroutine that drops Time.timeScale to 0.1 and eases it
 * back to 1.
 */
using UnityEngine;
using System.Collections;

public class PlayerTimeSlow : MonoBehaviour {

    public ParticleSystem mParticleSystem;

    private void Awake () {
        Player player = GetComponent<Player>();
        player.HandleHitItem += OnHitItem;
    }

    private void OnHitItem (Item inItem) {
        if (!inItem.mIsVehicleTime) {
            return;
        }
        Game.sInstance.FireAddPoints(100);
        StartCoroutine(SlowTime());
    }

    private IEnumerator SlowTime () {
        NoSound.sInstance.Play("TimeBrake");
        mParticleSystem.Play();
        float t = 0;
        while (t < 1) {
            // t grows by 2 per scaled second, so recovery takes half a second of game time.
            // Because Time.deltaTime shrinks with timeScale, it lasts longer in real time.
            t += 2f * Time.deltaTime;
            t = Mathf.Clamp(t, 0, 1);
            Time.timeScale = Mathf.Lerp(0.1f, 1, t);
            yield return null;
        }
        Time.timeScale = 1f;
    }

}
