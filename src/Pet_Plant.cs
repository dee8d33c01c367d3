/// <summary>
/// A PetAction subtype with no members of its own; all behavior is inherited.
/// </summary>
public class Pet_Plant : PetAction 
{

}
