/*
 * Drains a value from maxAmount toward zero at depreciationSpeed per second, clamped to the range
 * 0 to maxAmount, and pushes its 0–1 fill ratio to the UI every frame. Refill adds an amount back,
 * or tops up to full.
 */
using UnityEngine;

public class PlayerMeter : MonoBehaviour
{
    [SerializeField] public float maxAmount;
    [SerializeField] public float depreciationSpeed;
    [SerializeField] public MeterUI ui;

    public float currentAmount = 0f;
    public float fillAmount { get { return currentAmount / maxAmount; } }

    public void Start()
    {
        currentAmount = maxAmount;
    }

    public void Update()
    {
        currentAmount = Mathf.Clamp(currentAmount - (depreciationSpeed * Time.deltaTime), 0, maxAmount);
        ui.UpdateBar(fillAmount);
    }

    public void Refill()
    {
        Refill(maxAmount - currentAmount);
    }

    public void Refill(float amount)
    {
        currentAmount = Mathf.Clamp(currentAmount + amount, 0, maxAmount);
    }
}
