/*
 * A thrown grenade that flies forward, flashes, shows a blue or red trail depending on whether the
 * thrower is on the local player's team, and explodes once. It explodes when it touches another
 * car or a human from another team, or when its duration runs out. The explosion plays a sound,
 * creates an area-damage object that carries the thrower's identity and damage stats, and destroys
 * the grenade.
 */
using UnityEngine;

public class Grenade : MonoBehaviour
{

    public string attacker_ID;
    public string attacker_TeamID;
    public int attacker_CarID;

    [SerializeField] GameObject areaDamage;//爆炸范围作用
    [SerializeField] GameObject crashAudioTrigger;//爆炸声音触发器

    int damage;//基础伤害
    int weaponAtkPercent;//武器攻击力的权重系数
    int crit;//暴击率
    int critDamage;//暴击伤害

    int poison;//中毒伤害
    int slowDownPercent;//减速率百分比
    int areaDamagePercent;

    [SerializeField] int moveSpeed = 30;//移动速度
    [SerializeField] int duration = 10;//手雷存在的时间

    /// <summary>
    /// Guard that lets the trigger path and the timer path explode the grenade only once between
    /// them.
    /// </summary>
    bool beDestroy;

    [SerializeField] ParticleSystem particleSystem;//区分敌我颜色的粒子
    ParticleControl particleControl;

    [SerializeField] AudioClip explisionSound;

    [SerializeField] MeshRenderer myMeshRenderer;
    Material originMaterial;//原始材质
    Material self_Illumin_Diffus_Material;//自发光材质

    [SerializeField] Texture2D whiteTexture1;//白色的贴图1

    int textureNum;

    //发射
    public void Active(string id, string teamID, int carID, int damage, int weaponAtkPercent, int crit, int critDamage, int poison, int slowDownPercent)
    {
        attacker_ID = id;
        attacker_TeamID = teamID;
        attacker_CarID = carID;

        this.damage = damage;
        this.weaponAtkPercent = weaponAtkPercent;
        this.crit = crit;
        this.critDamage = critDamage;
        this.poison = poison;
        this.slowDownPercent = slowDownPercent;

        beDestroy = false;
        // Reading .material gives this renderer its own material instance. OnDestroy releases it
        // together with the white flash material built here.
        originMaterial = myMeshRenderer.material;
        self_Illumin_Diffus_Material = new Material(Shader.Find("Self-Illumin/Diffuse"));
        self_Illumin_Diffus_Material.mainTexture = whiteTexture1;

        // Launch speed is moveSpeed along the facing direction, with spin about the local right
        // axis.
        GetComponent<Rigidbody>().velocity = transform.forward * moveSpeed;
        GetComponent<Rigidbody>().angularVelocity = transform.right * 360;//水平翻转

        //投掷闪烁
        Flicker();

        //颜色区分敌我
        //攻击者和当前玩家是同队
        if (attacker_TeamID == PlayerInformation.MyTeamID)
        {
            // Blue marks a teammate's grenade and red an enemy's, as seen by the local player.
            particleSystem.startColor = new Color(0f, 0f, 1f);
        }
        else//敌人
        {
            particleSystem.startColor = new Color(1f, 0f, 0f);
        }
        particleSystem.Play();

        //激活声音触发器
        Invoke("ActiveCrashAudioTrigger", 0.1f);

        CancelInvoke("GrenadeDestroy");
        // CancelInvoke first, so that calling Active again does not leave two fuse timers running.
        Invoke("GrenadeDestroy", duration);//一段时间自动爆炸
    }

    //爆炸销毁
    void GrenadeDestroy()
    {
        if (!beDestroy)
        {
            CancelInvoke("GrenadeDestroy");

            beDestroy = true;

            //声音爆炸
            AudioManager.PlayAudioClip_OneShot(explisionSound, transform.position, 2f, 500f, 1f, 1f);

            //范围伤害
            GameObject newAreaDamage = Instantiate(areaDamage, transform.position, areaDamage.transform.rotation) as GameObject; //伤害区域范围 
            // Passes on every stored damage stat, plus Grenade as the cause of death.
            newAreaDamage.GetComponent<AreaDamage>().Active(attacker_ID, attacker_TeamID, attacker_CarID, DeathCauses.Grenade, damage, weaponAtkPercent, crit, critDamage, poison, slowDownPercent);

            //自己销毁
            Destroy(gameObject);
        }
    }

    //销毁时释放材质
    void OnDestroy()
    {
        // Releases the two materials held by this grenade.
        Destroy(originMaterial);
        Destroy(self_Illumin_Diffus_Material);
    }

    //激活声音触发 器
    void ActiveCrashAudioTrigger()
    {
        crashAudioTrigger.SetActive(true);
    }

    //闪烁
    void Flicker()
    {
        // Each cycle shows the white texture for 0.1 s and the original for 0.2 s, 0.3 s in all.
        // It runs until the object is destroyed.
        if (textureNum == 0)
        {
            textureNum = 1;
            myMeshRenderer.material = self_Illumin_Diffus_Material;
            Invoke("Flicker", 0.1f);
        }
        else
        {
            textureNum = 0;
            myMeshRenderer.material = originMaterial;
            Invoke("Flicker", 0.2f);
        }
    }

    //投中敌人或载具
    void OnTriggerEnter(Collider other)
    {
        if (!beDestroy)
        {
            switch (other.tag)
            {
                //载具车身
                case "CarBody":
                    Car otherCar = other.attachedRigidbody.GetComponent<Car>();

                    // The grenade passes through the thrower's own car.
                    if (attacker_CarID != otherCar.id)
                    {
                        GrenadeDestroy();
                    }
                    break;

                //人物身体
                case "HumanBody":
                    Human humanBody = other.attachedRigidbody.GetComponent<Human>();
                    // Teammates do not set it off. Colliders with other tags are ignored.
                    if (attacker_TeamID != humanBody.teamID)
                    {
                        GrenadeDestroy();
                    }

                    break;
            }
        }
    }
}
