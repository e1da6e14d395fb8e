/*
 * Drives an enemy that each frame moves toward the Player-tagged object at 4 units per second,
 * faces it and shows its health on a text mesh. Bullet-tagged trigger hits lower its health. Once
 * health falls below 1, a death coroutine plays a sound, raises a counter on the main camera's
 * game component, then destroys the enemy.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class zombielife : MonoBehaviour
{
    public int health;
    public Color[] colors;
    public Transform cuber1;
    public Transform cuber;
    public GameObject player;
    public Transform newh;
    public TextMesh textMesh;
    public GameObject obj;
    public AudioClip impact;
    private bool dying;
    public zombielife()
    {
        health = 100;
        colors = new Color[2];
    }
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        Transform target = GameObject.FindGameObjectWithTag("Player").transform;
        textMesh.text = health.ToString();
        if (health < 1 && !dying)
        {
            // Set before the coroutine starts, so later frames that still see health under 1 do
            // not start die again.
            dying = true;
            StartCoroutine(die());
        }
        transform.position = Vector3.MoveTowards(transform.position, target.transform.position, 4 * Time.deltaTime);
        transform.LookAt(target);
    }

    public virtual IEnumerator OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "bullet")
        {
            cuber.renderer.material.color = colors[0];
            yield return new WaitForSeconds(0.5f);
            cuber1.renderer.material.color = colors[1];
            // Applied after the half-second wait. From 100, three hits give 65, 30, then -5, and
            // -5 triggers death.
            health -= 35;
        }
    }

    public virtual IEnumerator die()
    {
        GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        audio.PlayOneShot(impact);
        yield return new WaitForSeconds(0.6f);
        (mainCamera.GetComponent(typeof(game)) as game).numz++;
        Destroy(gameObject);
        yield return null;
    }

    public virtual void Main()
    {
    }
}
