/*
 * Runs a wave-based zombie survival round: it spawns waves of zombies, keeps the player's life,
 * ammo and HUD in step each frame, fires projectiles and handles zombie hits and ammo pickups.
 * Start spawns the first wave. Update then starts a new, larger wave once numz exceeds numzhigh.
 * It also clamps life, attaches the gun on the first frame, freezes the game on death and
 * refreshes the HUD text and textures. shootr spends ammo that OnTriggerEnter refills from
 * pickups. Each pickup collected spawns the next one through spawnammo.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class game : MonoBehaviour
{
    public AudioClip impact;
    public Transform gun;
    public Transform hand;
    public bool holdinggun = false;
    public Material Materiall;
    public Material Materialll;
    public bool gunselect = false;
    public Transform flare;
    public Rigidbody bullet;
    public Transform start;
    public int level;
    public GUITexture dead;
    public int numzhigh;
    public GUIText textdead;
    public Transform zombie1;

    public int zombielife = 100;

    public int numl = 1;
    public int CurrentHealth;
    public bool startl = true;
    public GUIText amo;
    public Transform ammobar;
    public int numa;
    public GUIText levelq;
    public Transform spawnam1;
    public Transform spawnam2;
    public Transform spawnam3;
    public Transform spawnam4;
    public Transform spawnam5;
    public GUITexture gunt;
    public int life = 100;
    public int zspawnnum;
    public GUIText lifet;
    public UnityScript.Lang.Array enemies;
    public GUITexture redmeter;
    public bool counter = true;
    public int enemycount;
    public GameObject launchPosition;
    public int numz = 0;
    public int flashonce;
    public bool displayLabel;
    public Rigidbody projectilePrefab;
    public int numberbullet;
    public GameObject[] gos;

    public int ammo;

    // Use this for initialization
    public virtual void Start()
    {
        // Time.timeScale is global and carries over scene loads, so it is reset here after the
        // death screen froze it at 0. level is bumped after the first spawn so the label reads
        // "Wave 1".
        zspawnnum = 20;
        Time.timeScale = 1;
        numz = 0;
        level = 0;
        spawnzombie();
        level++;
        levelq.text = "Wave " + level;
        StartCoroutine(FlashLabel());
        enemies = new UnityScript.Lang.Array();
        ammo = 15;
        // The int overload of Random.Range excludes its max, so numa falls in 5..49.
        numa = UnityEngine.Random.Range(5, 50);
    }

    // Update is called once per frame
    public virtual void LateUpdate()
    {
    }

    public virtual IEnumerator FlashLabel()
    {
        levelq.active = true;
        // WaitForSeconds uses scaled time, so the label stays visible while timeScale is 0.
        yield return new WaitForSeconds(3);
        levelq.active = false;
    }

    public virtual void Awake()
    {
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // numz > zspawnnum - 1 means numz >= zspawnnum: with 20 spawned, the wave ends when numz
        // reaches 20, and the next wave spawns 21 with life restored to 100.
        numzhigh = zspawnnum - 1;
        // Both death overlays are hidden every frame and shown again below only while life <= 0.
        dead.active = false;
        textdead.active = false;
        if (numz > numzhigh)
        {
            zspawnnum++;
            numz = 0;
            life = 100;
            spawnzombie();
            level++;
            levelq.text = "Wave " + level;
            StartCoroutine(FlashLabel());
        }
        if (life > 100)
        {
            life = 100;
        }
        // Runs once, on the first Update: the "gun" tagged object is parented to the gun mount,
        // with its collider off and its rigidbody kinematic so physics no longer moves it.
        if (startl)
        {
            hand.animation.PlayQueued("idle");
            GameObject.FindWithTag("gun").transform.position = gun.transform.position;
            GameObject.FindWithTag("gun").transform.rotation = gun.transform.rotation;
            GameObject.FindWithTag("gun").transform.parent = gun.transform;
            GameObject.FindWithTag("gun").transform.collider.enabled = false;
            GameObject.FindWithTag("gun").transform.rigidbody.isKinematic = true;
            holdinggun = true;
            spawnammo();
            startl = false;
        }
        if (life <= 0)
        {
            levelq.active = true;
            // With timeScale at 0 Update still runs, so a new touch reloads scene 0.
            Time.timeScale = 0;
            dead.active = true;
            textdead.active = true;
            var touches = Input.touches;
            for (var i = 0; i < touches.Length; i++)
            {
                var touch = touches[i];
                if (touch.phase == TouchPhase.Began)
                    Application.LoadLevel(0);
            }
        }
        redmeter.active = false;
        if (life < 50)
        {
            redmeter.active = true;
            var customColor = redmeter.color;
            // Alpha follows sin(time * 5), so the warning overlay pulses about every 1.26 seconds.
            customColor.a = Mathf.Sin(Time.time * 5);
            redmeter.color = customColor;
        }
        else
        {
            redmeter.active = false;
        }
        lifet.text = life.ToString();
        gunt.active = false;
        if (holdinggun){
            amo.active = true;
            gunt.active = true;
        }
        else
        {
            amo.active = false;
            gunt.active = false;
        }
        amo.text = ammo.ToString();
        // The flare is hidden every frame, so a flash turned on in shootr does not stay on.
        flare.transform.active = false;
    }

    public virtual void shootr()
    {
        if (holdinggun)
        {
            if (ammo > 0)
            {
                hand.animation.Play("shoot");
                flare.transform.active = true;
                hand.animation.PlayQueued("idle");
                hand.audio.Play();
                Rigidbody projectile = Instantiate(projectilePrefab, launchPosition.transform.position, launchPosition.transform.rotation) as Rigidbody;
                projectile.rigidbody.AddForce(Camera.main.transform.forward * 1000);
                ammo--;
                // If more than 10 "bullet" tagged objects exist, the new projectile is destroyed
                // at once, but the ammo is still spent.
                numberbullet = GameObject.FindGameObjectsWithTag("bullet").Length;
                if (numberbullet > 10)
                {
                    Destroy(projectile.gameObject);
                    numberbullet--;
                }
            }
        }
        else
        {
            flare.gameObject.active = false;
        }
    }

    public virtual void spawnzombie()
    {
        for (var i = 0; i < zspawnnum; i++)
        {
            // Zombies land in a disk of radius 500 around this object: a circle point (0.2, -0.5)
            // gives the offset (100, 0, -250).
            var ranEnemyPos2 = UnityEngine.Random.insideUnitCircle * 500;
            var spawnpos = new Vector3(ranEnemyPos2.x, 0, ranEnemyPos2.y) + transform.position;
            Instantiate(zombie1, spawnpos, zombie1.rotation);
        }
    }

    public virtual void spawnammo()
    {
        Transform[] spawnpoint = { spawnam1, spawnam2, spawnam3, spawnam4, spawnam5 };
        // Int Range excludes the max, so the index is 0 to 4.
        var ran = UnityEngine.Random.Range(0, spawnpoint.Length);
        var spawnpoint2 = spawnpoint[ran];
        Instantiate(ammobar, spawnpoint2.position, ammobar.rotation);
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "zombie1")
        {
            life -= 10;
            audio.PlayOneShot(impact);
        }
        if (collider.tag == "ammo")
        {
            // Pickups add 5 to 14 ammo and 5 life. Update clamps life back to 100 on the next
            // frame.
            ammo = ammo + UnityEngine.Random.Range(5, 15);
            Destroy(collider.gameObject);
            spawnammo();
            life += 5;
        }
    }
    
    public virtual void Main()
    {
        gos = GameObject.FindGameObjectsWithTag("zombie1");
    }
}
