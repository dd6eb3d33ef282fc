/*
 * A pooled floating number for health changes. Damage, CritDamage, Poison and Heal differ only in
 * colour and sign. Each places the text, aims it one unit up, resets the alpha to 1 and returns it
 * to GamePool after 1 s. Each frame, Update moves it a deltaTime fraction of the remaining way up
 * and lowers the alpha by deltaTime, so it fades close to 0 by recycling time.
 */
using UnityEngine;
using TMPro;

public class HpChangeValueText : MonoBehaviour
{
    [SerializeField] TextMeshPro textMeshPro;

    float alpha;
    Color color;
    Vector3 toPosition;

    //伤害
    public void Damage(int damage, Vector3 position)
    {
        // The colour is cached in the color field, so Update keeps this hue while changing only
        // the alpha.
        textMeshPro.color = new Color(1f, 0f, 0f, 1f);

        //3D空间存在的位置
        transform.position = position;
        // The target is fixed here. Update moves toward it more slowly as it gets closer, so it
        // does not reach it within the 1 s.
        toPosition = transform.position + Vector3.up;

        alpha = 1f;
        color = textMeshPro.color;
        color.a = alpha;
        textMeshPro.color = color;

        //显示内容
        textMeshPro.text = "-" + damage.ToString();

        //1秒后回收，伤害是渐渐消失
        Invoke("Recycle", 1f);
    }
    //暴击伤害
    public void CritDamage(int damage, Vector3 position)
    {
        textMeshPro.color = new Color(1f, 0.5f, 0f, 1f);
        //3D空间存在的位置
        transform.position = position;
        toPosition = transform.position + Vector3.up;

        alpha = 1f;
		color = textMeshPro.color;
        color.a = alpha;
        textMeshPro.color = color;

        //显示内容
        textMeshPro.text = "-" + damage.ToString();

        //1秒后回收，伤害是渐渐消失
        Invoke("Recycle", 1f);
    }

    //中毒
    public void Poison(int damage, Vector3 position)
    {
        textMeshPro.color = new Color(1f, 0f, 1f, 1f);
        //3D空间存在的位置
        transform.position = position;
        toPosition = transform.position + Vector3.up;

        alpha = 1f;
		color = textMeshPro.color;
        color.a = alpha;
        textMeshPro.color = color;

        //显示内容
        textMeshPro.text = "-" + damage.ToString();

        //1秒后回收，伤害是渐渐消失
        Invoke("Recycle", 1f);
    }

    //治疗
    //治疗量为healValue，空间位置为position
    public void Heal(int healValue, Vector3 position)
    {
        textMeshPro.color = new Color(0f, 1f, 0f, 1f);

        //3D空间存在的位置
        transform.position = position;
        toPosition = transform.position + Vector3.up;


        alpha = 1f;
		color = textMeshPro.color;
        color.a = alpha;
        textMeshPro.color = color;

        //显示内容
        textMeshPro.text = "+" + healValue.ToString();


        //1秒后回收，伤害是渐渐消失
        Invoke("Recycle", 1f);
    }
    //伤害飘向上方
    void Update()
    {
        //N秒移动到头顶上方
        transform.position = Vector3.Lerp(transform.position, toPosition, Time.deltaTime);

        //渐变透明阿尔法
        alpha -= Time.deltaTime;
        color.a = alpha;
		textMeshPro.color = color;
    }
    //回收
    public void Recycle()
    {
        // Gives the object back to its pool. Fields are reset on the next Damage, CritDamage,
        // Poison or Heal call.
        GamePool.hpChangeValueText.Recycle(gameObject);
    }
}
