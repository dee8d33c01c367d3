/*
 * Shows in the scene only the pet object whose array index matches the equipped pet's Index, and
 * keeps that object's PetAction in currentPet. Awake registers the static instance and runs
 * Setting once; PetManager calls Setting again after changes.
 */
using UnityEngine;

public class PetIngameManager : MonoBehaviour
{
    public GameObject[] petObjs;
    public static PetIngameManager instance;
    public PetAction currentPet;

    public void Awake()
    {
        instance = this;
        Setting();
    }

    public void Setting()
    {
        // With no equipped pet, every object is hidden and currentPet keeps whatever it held
        // before.
        if (DataObtainPet.UsedPet() == null)
        {
            for (int i = 0; i < petObjs.Length; i++)
            {
                petObjs[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < petObjs.Length; i++)
            {
                petObjs[i].SetActive(DataObtainPet.UsedPet().Index == i);
                if(i == DataObtainPet.UsedPet().Index)
                {
                    currentPet = petObjs[i].GetComponent<PetAction>();
                }
            }
        }
    }
}
