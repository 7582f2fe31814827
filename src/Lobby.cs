/*
 * Holds the scene's single Location and publishes itself through the static self in Start; Update
 * then advances that location's movement every frame.
 */
using UnityEngine;

public class Lobby : MonoBehaviour
{
    public Location CurrentLocation;

    public static Lobby self;

    public VisualEuipment Doll;

    public BodyCustom bodyCustom;
    
    public Transform CameraCenter;

    public GameObject BattleControls;

    public GameObject DressingRoom;

    private int[] BattleResult;
    void Start()
    {
        self = this;
        CurrentLocation = new Location();
    }

    void OnEnable()
    {
 
    }

    void OnGUI()
    {
 
    }

    void Update()
    {
        CurrentLocation.ProcessingMovements();
    }
}
