/*
 * Each frame sets two fill bars from the first CharacterHealth and CharacterBehaviour found at
 * start. One shows health as currentHealth over maxHealth. The other shows pickups as
 * _object1Count over SPEND_THRESHOLD.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public Image characterHealthFillImage;
    public Image characterPointsFillImage;
    private EnemyHealth enemyHealth;
    private CharacterHealth characterHealth;
    private CharacterBehaviour characterBehaviour;

    void Start()
    {
        enemyHealth = FindObjectOfType<EnemyHealth>();
        characterHealth = FindObjectOfType<CharacterHealth>();
        characterBehaviour = FindObjectOfType<CharacterBehaviour>();
    }

    void Update()
    {
        UpdateUI();
    }

    void UpdateUI()
    {
        if (characterHealth && characterHealthFillImage)
        {
            characterHealthFillImage.fillAmount = characterHealth.currentHealth / characterHealth.maxHealth;
        }

        if (characterPointsFillImage)
        {
            // The cast forces float division: 3 of 5 gives 0.6, where integer division would give
            // 0. Image clamps fillAmount to 0–1, so a count above the threshold shows a full bar.
            characterPointsFillImage.fillAmount = (float)characterBehaviour._object1Count / characterBehaviour.SPEND_THRESHOLD;
        }
    }
}
