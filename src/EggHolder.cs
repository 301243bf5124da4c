/*
 * Object pools for short-lived effects and projectiles. Awake instantiates three hit sprites and,
 * depending on the hold flags, fixed numbers of eggs, feathers, bullets, firecrackers and bullet
 * fragments from Resources prefabs. Each Make method except MakeFragments takes the next slot from
 * a ring index and repositions that instance, so once more objects are requested than the pool
 * holds, the oldest one is reused. A pool whose flag is off is never created and stays null, so
 * its Make method needs that flag set in the Inspector before Awake.
 */
using UnityEngine;

public class EggHolder : MonoBehaviour {


    GameObject[] hitSprites;
    EggCode[] eggs;
    FeatherCode[] feathers;
    BulletCode[] bullets;
    Firecracker[] crackers;
    BulletFragment[] bulletFragments;

    public bool holdEggs;
    public bool holdFeathers;
    public bool holdFruit;
    public bool holdRocks;
    public bool holdShots;
    public bool holdBullets;
    public bool holdFragments;
    public bool holdCrackers;

    /// <summary>
    /// Each pool has a size and a ring position. Positions start at 1, so with three hit sprites
    /// successive calls return slots 2, 0, 1, 2 and so on.
    /// </summary>
    int hitspriteCache = 3;
    int lasthitsprite = 1;
    int eggCache = 3;
    int lastegg = 1;
    int featherCache = 10;
    int lastfeather = 1;
    int bulletCache = 4;
    int lastbullet = 1;
    int crackerCache = 5;
    int lastcracker = 1;

	void Awake()
	{
        hitSprites = new GameObject[hitspriteCache];

        for (int i = 0; i < hitspriteCache; i++)
        {
            // Prefabs are loaded by the names HitSprite-1 to HitSprite-3, one per slot, and all of
            // them are renamed to HitSprite.
            string name = "HitSprite-" + (i + 1);

            // The as-cast yields null when the loaded resource is not a GameObject, and the next
            // line then throws.
            GameObject hitSprite = Instantiate(Resources.Load(name), Vector3.zero, Quaternion.identity) as GameObject;
            hitSprite.name = "HitSprite";
            hitSprites[i] = hitSprite;
        }

        if (holdEggs)
        {
            eggs = new EggCode[eggCache];

            for (int i = 0; i < eggCache; i++)
            {
                EggCode egg = (Instantiate(Resources.Load("Egg"), Vector3.zero, Quaternion.identity) as GameObject).GetComponent<EggCode>();

                egg.name = "Egg";
                eggs[i] = egg;
            }
        }


        if (holdFeathers)
        {
            feathers = new FeatherCode[featherCache];

            for (int i = 0; i < featherCache; i++)
            {
                FeatherCode feather = (Instantiate(Resources.Load("Feather"), Vector3.zero, Quaternion.identity) as GameObject).GetComponent<FeatherCode>();

                feathers[i] = feather;
            }

        }

        if (holdBullets)
        {
            bullets = new BulletCode[bulletCache];

            for (int i = 0; i < bulletCache; i++)
            {
                BulletCode bullet = (Instantiate(Resources.Load("Bullet"), Vector3.zero, Quaternion.identity) as GameObject).GetComponent<BulletCode>();
                bullet.name = "Bullet";

                bullets[i] = bullet;
            }
        }

        if (holdCrackers)
        {
            crackers = new Firecracker[crackerCache];

            for (int i = 0; i < crackerCache; i++)
            {
                Firecracker cracker = (Instantiate(Resources.Load("Firecracker"), Vector3.zero, Quaternion.identity) as GameObject).GetComponent<Firecracker>();
                cracker.name = "Firecracker";

                crackers[i] = cracker;
            }
        }

        if (holdFragments)
        {
            // The fragment pool size is the literal 5, not a field like the other pools.
            bulletFragments = new BulletFragment[5];

            for (int i = 0; i < 5; i++)
            {
                BulletFragment fragment = (Instantiate(Resources.Load("BulletFragment"), Vector3.zero, Quaternion.identity) as GameObject).GetComponent<BulletFragment>();

                bulletFragments[i] = fragment;
            }
        }
	}

    public void MakeHitSprite(float xPos, float yPos, Vector3 dir)
    {
        GameObject hs = hitSprites[GetNextHitSprite()];

        hs.transform.position = new Vector3(xPos, yPos, 0);

        // LookRotation points the sprite's forward axis along dir.
        hs.transform.rotation = Quaternion.LookRotation(dir);

        hs.gameObject.SetActive(true);
    }

    int GetNextHitSprite()
    {
        lasthitsprite++;

        // Wraps the index so it stays within 0 to size minus 1.
        if (lasthitsprite > hitspriteCache - 1)
        {
            lasthitsprite = 0;
        }

        return lasthitsprite;
    }

    public void MakeEgg(float xPos, float yPos)
    {
        EggCode b = eggs[GetNextEgg()];

        b.transform.position = new Vector3(xPos, yPos, 0f);
        // The egg is activated here and again inside Init, which also restores its collider and
        // sets its upward velocity.
        b.gameObject.SetActive(true);
        b.Init();
    }

    int GetNextEgg()
    {
        lastegg++;

        if (lastegg > eggCache - 1)
        {
            lastegg = 0;
        }

        return lastegg;
    }

    public void MakeFeather(float xPos, float yPos, int number, Color color)
    {
        // Takes number feathers in a row from the ring of 10, so a burst larger than 10 reuses
        // feathers from the same burst.
        for (int i = 0; i < number; i++)
        {
            FeatherCode f = feathers[GetNextFeather()];

            f.Init(xPos, yPos, color);
        }
    }

    int GetNextFeather()
    {
        lastfeather++;

        if (lastfeather > featherCache - 1)
        {
            lastfeather = 0;
        }

        return lastfeather;
    }

    public void MakeBullet(float xPos, float yPos, Vector2 force)
    {
        BulletCode b = bullets[GetNextBullet()];

        b.gameObject.SetActive(true);
        // The position is set after activation and before shoot, so the force applies from the
        // requested point.
        b.transform.position = new Vector3(xPos, yPos);
        b.shoot(force);
    }

    int GetNextBullet()
    {
        lastbullet++;

        if (lastbullet > bulletCache - 1)
        {
            lastbullet = 0;
        }

        return lastbullet;
    }


    public void MakeCracker(float xPos, float yPos, Vector2 force)
    {
        Firecracker b = crackers[GetNextCracker()];

        b.gameObject.SetActive(true);
        b.transform.position = new Vector3(xPos, yPos);
        b.shoot(force);
    }

    int GetNextCracker()
    {
        lastcracker++;

        if (lastcracker > crackerCache - 1)
        {
            lastcracker = 0;
        }

        return lastcracker;
    }

    public void MakeFragments(float xPos, float yPos, float xForce, float yForce)
    {
        // Unlike the other pools, every fragment is used on each call: all five restart from the
        // same point with the same force values.
        for (int i = 0; i < bulletFragments.Length; i++)
        {
            bulletFragments[i].gameObject.SetActive(true);
            bulletFragments[i].Init(new Vector3(xPos, yPos), xForce, yForce);
        }
    }
}
