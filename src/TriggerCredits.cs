/*
 * Credits entry on a character. A quick tap opens CreditsFeedback for this entry unless a
 * CreditsCircle is already assigned. The shown name and role come from the GameObject name and the
 * enum identifier. Awake caches the Character and lists the TriggerSoundQuickTap component as one
 * to remove in the interface.
 */
using UnityEngine;

public class TriggerCredits : TriggerBehaviour
{
    /// <summary>
    /// Fetches the BoxCollider2D on first read; the 2D offset becomes a Vector3 with z = 0.
    /// </summary>
    public Vector3 localCenter
    {
        get
        {
            if (boxCollider == null)
            {
                boxCollider = GetComponent<BoxCollider2D>();
            }

            return boxCollider.offset;
        }
    }

    public CreditsType creditsType;

    private BoxCollider2D boxCollider;

    /// <summary>
    /// These three are set at runtime, not from saved scene data.
    /// </summary>
    [System.NonSerialized]
    public MonoBehaviour[] componentsToRemoveInInterface;
    [System.NonSerialized]
    public Character character;
    [System.NonSerialized]
    public CreditsCircle circle;

    public enum CreditsType
    {
        Undefined,
        GameDesigner,
        Illustrator,
        ProducerFilmmaker,
        SoundDesigner,
        Writer,
        AssistantProgrammer,
        QualityAssurance,
        AwesomeSoftware,
        FantasticAdvice,
        OurHero,
        Family,
        SpecialThanks,
        Translator,
        Playtester,
    }

    private void Awake()
    {
        character = GetComponent<Character>();
        componentsToRemoveInInterface = new MonoBehaviour[]
        {
            GetComponent<TriggerSoundQuickTap>(),
        };
    }

    private void Start()
    {

    }

    private void Update()
    {
        
    }

    public override bool TriggerQuickTap()
    {
        // An assigned circle blocks opening the feedback again.
        if (circle != null)
            return false;

        CreditsFeedback.Show(this);
        
        return true;
    }

    public string GetName()
    {
        return this.name;
    }

    public string GetRole()
    {
        // Role text is the raw enum identifier, such as "SoundDesigner", without spaces.
        return creditsType.ToString();
    }
}
