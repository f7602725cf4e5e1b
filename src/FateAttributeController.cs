/*
 * Shows the hero's fate attribute bonuses on four labels. UpdateAttribute reads the combined value
 * from HeroHelper.GetFateAttribute and passes each stat to its setter, which writes the stat name,
 * a plus sign and the number in a color tag closed by [-].
 */
using HeroModel = ModelManager.HeroModel;
using UnityEngine;
using Logger = Engine.Helper.Logger;

public class FateAttributeController : MonoBehaviour
{
    public UILabel attack;
    public UILabel life;
    public UILabel magicDef;
    public UILabel physicsDef;

    void Start()
    {

    }

    void Update()
    {

    }

    void Awake()
    {
    }

    /// <summary>
    /// 更新英雄缘分属性
    /// </summary>
    public void UpdateAttribute()
    {
        // Each stat goes through an int cast, so any fractional part is dropped: 12.9 shows as
        // +12.
        AttributeValue value = HeroHelper.GetFateAttribute();
        SetLife((int)value.hp);
        SetAttack((int)value.damage);
        SetPhysicsDef((int)value.phyDefend);
        SetMagicDef((int)value.magDefend);
    }

    public void SetAttack(int value)
    {
        attack.text = "攻击: [00FF00]+" + value + "[-]";
    }

    public void SetLife(int value)
    {
        life.text = "生命: [00FF00]+" + value + "[-]";
    }

    public void SetMagicDef(int value)
    {
        magicDef.text = "法防: [00FF00]+" + value + "[-]";
    }

    public void SetPhysicsDef(int value)
    {
        physicsDef.text = "物防: [00FF00]+" + value + "[-]";
    }

}
