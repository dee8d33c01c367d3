/// <summary>
/// Clear once the skill whose id is detailNeedStr has been learned.
/// </summary>
public class SkillQuest : PlayTypeQuest
{
    protected override bool IsDone()
    {
        DataSkill skill = DataSkill.GetById(detailNeedStr);
        // CurrentLevel is -1 until the skill is learned.
        return skill != null && skill.CurrentLevel >= 0;
    }
}
