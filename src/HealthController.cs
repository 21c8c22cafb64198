using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene singleton that dims one heart per life lost and plays the damage animation.
/// </summary>
public class HealthController: MonoBehaviour
{
    public Image heart1;
    public Image heart2;
    public Image heart3;
    [Tooltip("Alpha opacity for the missing health.")]
    [Range(0, 255)]
    public int damageTakenOpacity;
    public Animator animator;

    private static HealthController instance;

    void Awake()
    {
        if (instance == null) {
            instance = this;
        }
        else if (instance != this) {
            Destroy(this);
        }
    }

    public void UpdateHealth(int currentHealth) {
        switch (currentHealth) {
            case 2:{
                //player has 2 health, lower the opacity of 3rd heart.
                Color heartColor = heart3.color;
                // Opacity is set in 0 to 255 in the inspector and converted to the 0 to 1 alpha of
                // Color.
                heartColor.a = this.damageTakenOpacity / 255.0f;
                heart3.color = heartColor;
                break;   
            }
            case 1: {
                //player has 1 health, lower the opacity of 2nd heart.
                Color heartColor = heart2.color;
                heartColor.a = this.damageTakenOpacity / 255.0f;
                heart2.color = heartColor;
                break;
            }
            case 0: {
                //player has 0 health, lower the opacity of 1st heart.
                Color heartColor = heart1.color;
                heartColor.a = this.damageTakenOpacity / 255.0f;
                heart1.color = heartColor;
                break;
            }
        }

        //Only animate when health is 0, 1, 2. (Do not animate when negative numbers are reached.)
        if (currentHealth >= 0) {
            // Triggers once for every damage call, at 2, 1 and 0 health.
            animator.SetTrigger("DamageTaken");
        }
    }

    public static HealthController GetInstance() {
        return instance;
    }

}
