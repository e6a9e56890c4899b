/*
 * Shows health as a row of book animations held at a fixed offset from the camera, and TakeDamage
 * maps the health fraction onto those books.
 */
using System.Collections.Generic;
using UnityEngine;
using Insignia;
using Retro;

public class HarrietteHealth : MonoBehaviour
{

    public Sheet idle, shake, fall;
    public Life life;
    public List<TelnorixAnimator> books;



    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void LateUpdate()
    {
        transform.position = Engine.camera.transform.position + new Vector3(0.6f, 1.18f, 0);
    }

    public void TakeDamage()
    {
        float num = (float)life.health;
        float denom = (float)life.maxHealth;
        for (int i = 0; i < books.Count; i++)
        {
            // Each book i of n owns the band i/n to (i+1)/n. At 6 of 10 health with 4 books, book
            // 2 (0.5 to 0.75) shakes and book 3 (from 0.75) falls. A fraction that lies exactly on
            // a boundary shakes no book.
            if(num / denom > ((float)i / (float)books.Count) && num / denom < ((float)(i + 1) / (float)books.Count))
            {
                books[i].Play(shake, 20, false, true);
            }
            if (num / denom <= ((float)i / (float)books.Count))
            {
                if(books[i].GetSheet() != fall)
                {
                    books[i].PlayTransition(shake, 20, fall, 10, false, true);
                }
            }
        }
    }
}
