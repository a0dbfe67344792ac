/*
 * Turns a circle drawn with the cursor into a spawned object. StartSummoning begins recording on
 * the cursor's MouseDraw. Each frame Update adds or drains summon time depending on how circular
 * the stroke is, shows a placeholder effect past SummonTimeForEffect, and past SummonTimeCompleted
 * spawns Summonable at the drawing's middle point. StopSummoning ends drawing, resets the timer,
 * and plays an explosion if the effect had been reached.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSummoner : MonoBehaviour
{
    public GameObject SpawnExplosion;
    public GameObject Summonable;

    public int MaximumCircles = 2;

    List<GameObject> SummonedItems;

    public GameObject PlaceholderEffect;
    public GameObject PlaceholderEffectInstance;
    public float SummonTimeForEffect;
    public float CircleClosenessTreshold;

    public float CurrentSummonTime;
    public float SummonTimeCompleted;

    public bool IsSummoning { get; private set; }
    PlayerController Player;

    public int SummonableAreasMask;

    MouseDraw Draw;

    // Start is called before the first frame update
    void Start()
    {
        Player = GetComponent<PlayerController>();

        // Needs PlayerController.Start to have created the cursor already.
        Draw = Player.CursorInstance.GetComponentInChildren<MouseDraw>();
        PlaceholderEffectInstance = Instantiate(PlaceholderEffect, Draw.transform);
        PlaceholderEffectInstance.SetActive(false);

        SummonedItems = new List<GameObject>();
    }

    public void Update()
    {
        if (IsSummoning)
        {
            // Time grows while the stroke is circular enough and otherwise shrinks, never below
            // zero.
            if (Draw.CircleGestureSimilarity() >= CircleClosenessTreshold)
            {
                CurrentSummonTime += Time.deltaTime;
            }
            else
            {
                CurrentSummonTime -= Time.deltaTime;
                CurrentSummonTime = Mathf.Max(0f, CurrentSummonTime);
            }
            // Once the effect has appeared, falling back under SummonTimeForEffect cancels the
            // summon; the timer is then below the threshold, so StopSummoning plays no explosion.
            if (CurrentSummonTime < SummonTimeForEffect && PlaceholderEffectInstance.activeInHierarchy)
            {
                StopSummoning();
                return;
            }
            PlaceholderEffectInstance.SetActive(CurrentSummonTime > SummonTimeForEffect);
            PlaceholderEffectInstance.transform.position = Draw.MiddlePoint();

            if (CurrentSummonTime > SummonTimeCompleted)
            {
                // Keeps at most MaximumCircles spawned objects by destroying the oldest first.
                if (SummonedItems.Count >= MaximumCircles)
                {
                    Destroy(SummonedItems[0].gameObject);
                    SummonedItems.RemoveAt(0);
                }

                SummonedItems.Add(Instantiate(Summonable, Draw.MiddlePoint(), Quaternion.identity));

                // Stopping resets the timer, so the next press starts again from zero.
                StopSummoning();
            }
        }
    }

    public void StartSummoning()
    {
        Draw.StartDrawning();
        IsSummoning = true;
        CurrentSummonTime = 0f;
    }

    public void StopSummoning()
    {
        if (CurrentSummonTime > SummonTimeForEffect)
        {
            var explosion = Instantiate(SpawnExplosion, PlaceholderEffectInstance.transform.position, PlaceholderEffectInstance.transform.rotation);
            Destroy(explosion, 2f);
        }

        Draw.StopDrawing();
        IsSummoning = false;
        CurrentSummonTime = 0f;
        PlaceholderEffectInstance.SetActive(false);
    }
}
