/*
 * Pet whose Play also starts an endless loop that waits 2 seconds and then plays the "Action"
 * animation once every Value seconds of the equipped pet, so a Value of 10 fires every 10 seconds.
 * RandomAction forwards to MainManager.GamegiAction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pet_Gamegi : PetAction
{
    public override void Play()
    {
        base.Play();
        StartCoroutine(ActionCoroutine());
    }

    IEnumerator ActionCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(2);
            anim.Play("Action", 0, 0);
            yield return new WaitForSeconds(DataObtainPet.UsedPet().Value - 2);
        }
    }

    public void RandomAction()
    {
        MainManager.Instance.GamegiAction();
    }
}
