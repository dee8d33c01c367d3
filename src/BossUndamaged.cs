/*
 * Makes the boss immune to hits at intervals. Each cycle waits skillDelay, raises the sprite's
 * alpha from 0 to 1 over about fifty frames, keeps the boss immune for skillduration, then fades
 * it back out. All three hit entry points drop hits while the boss is immune.
 */
using UnityEngine;
using System.Collections;

public class BossUndamaged : Damaged {
    public SpriteRenderer sr;
    bool isUndamagedState;
    public float skillDelay = 3f;
    public float skillduration = 3f;

    IEnumerator Start() {
        while(true) {
            yield return new WaitForSeconds(skillDelay);
            // Waiting on the nested coroutine keeps one cycle from overlapping the next.
            yield return StartCoroutine(ColorChange());
        }
    }

    IEnumerator ColorChange() {
        Color tempC = sr.color;
        for(float t = 0f; t <= 1; t += 0.02f) {
            tempC.a = t;
            sr.color = tempC;
            yield return null;
        }
        // Immunity starts only after the fade-in ends and is lifted only after the fade-out ends,
        // so hits during either fade still land.
        isUndamagedState = true;
        yield return new WaitForSeconds(skillduration);
        for(float t = 1f; t >= 0; t -= 0.02f) {
            tempC.a = t;
            sr.color = tempC;
            yield return null;
        }
        isUndamagedState = false;
    }


    public override void TriggerOn(Attack col) {
        if(isUndamagedState == true) {
            return;
        }
        base.TriggerOn(col);
    }

    public override void TriggerOn(Collider2D col) {
        if(isUndamagedState == true) {
            return;
        }
        base.TriggerOn(col);
    }

    public override void OnTriggerEnter2D(Collider2D col) {
        if(isUndamagedState == true) {
            return;
        }
        base.OnTriggerEnter2D(col);
    }

}
