/*
 * Ramps the particle emission rate up while not fading and down while fading, then hides the
 * object when the fade ends.
 */
using UnityEngine;

public class TrailFade : MonoBehaviour
{
    public bool _isfade;
    ParticleSystem parSystem;
    ParticleSystem.EmissionModule parEmission;
    // Start is called before the first frame update
    void Start()
    {
        parSystem = gameObject.GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_isfade==false)
        {
            // Adds one per frame while the rate is at or below 20, so the rate tops out at 21.
            if (parSystem.emissionRate <= 20)
            {
                parSystem.emissionRate++;
            }
        }
        if (_isfade==true)
        {
           
                parSystem.emissionRate--;
                // Past -20 the fade ends, the flag and rate reset, and the object is hidden.
                if (parSystem.emissionRate <=-20)
                {
                  
                    _isfade = false;
                    gameObject.SetActive(false);
                    parSystem.emissionRate = 0;
                }
        }

    }
}
