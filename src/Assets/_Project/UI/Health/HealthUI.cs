/*
 * Health bar component tied to a Damageable. It holds a main fill image and a lagging fill image,
 * each with its own speed, plus a wait duration, a flash gradient and a flash duration for the lag
 * bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthUI : MonoBehaviour
{
    [SerializeField] public Damageable damageable;
    [SerializeField] public Gradient lagFlashTransition;
    [SerializeField] public float lagFlashDuration;
    [Space(10)]
    [SerializeField] public float fillSpeed;
    [SerializeField] public float fillLagSpeed;
    [SerializeField] public float lagWaitDuration;
    [Space(10)]
    [SerializeField] public Image fillImage;
    [SerializeField] public Image fillLagImage;
    public float currentHealth { get; }
    public float lagStartTime;
    public bool lagging;
    public float lastFillAmount;
    public float flashStartTime;

    public void Start()
    {
        
    }

    public void LateUpdate()
    {
        
    }

    public void UpdateFillImage(float targetFill)
    {
        
    }

    public void UpdateLagFillImage(float targetFill)
    {
        
    }

    public void FlashLagBar()
    {
        
    }
}
