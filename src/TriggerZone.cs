/*
 * Turns an object into a circular or rectangular 2D trigger that boosts, glides or redirects
 * gravity for objects tagged "Player". In the editor, Update renames the object and parents it
 * under a shared group tagged "Zone". It also flattens the object to z = 0, keeps a trigger
 * collider of the chosen shape and removes the other kind. During play, Update only runs down a
 * cooldown that limits how often OnTriggerEnter2D starts a glide. OnTriggerStay2D and
 * OnTriggerExit2D set flags on the player's VehicleMovement2D or change global gravity.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TriggerZone : MonoBehaviour
{
    public enum ZoneType {Booster, Glide, Gravity}
    public enum Shape {Circle, Rectangle}
    
    public ZoneType zoneType;
    public Shape shape;

    public float circleRadius;

    public float rectangleWidth;
    public float rectangleHeight;

    private Transform zonesGroup;

    public Vector3 gravityDirection;

    /// <summary>
    /// Cooldown in seconds: Awake sets it to 0, play-mode Update lowers it by deltaTime, and a
    /// glide start sets it to 1.
    /// </summary>
    private float downCounter;

    void Awake()
    {
        // The first zone to wake creates an empty "Zones" object at the origin; later zones find
        // it by tag.
        if (GameObject.FindGameObjectWithTag("Zone") != null)
            zonesGroup = GameObject.FindGameObjectWithTag("Zone").transform;
        else
        {
            GameObject zones = new GameObject("Zones");
            zones.tag = "Zone";
            zones.transform.position = Vector3.zero;
            zonesGroup = zones.transform;
        }
        downCounter = 0f;
    }

    void Update ()
    {
        if (!Application.isPlaying)
        {
            switch (shape)
            {
                case Shape.Circle:
                    // Set Settings for the Circle Object
                    switch (zoneType)
                    {
                        case ZoneType.Booster:
                            this.name = "ZoneBooster_Circle";
                            break;
                        case ZoneType.Glide:
                            this.name = "ZoneGlide_Circle";
                            break;
                        case ZoneType.Gravity:
                            this.name = "ZoneGravity_Circle";
                            break;
                    }

                    this.transform.parent = zonesGroup;
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 0);

                    CircleCollider2D circleCollider;
                    if (this.GetComponent<CircleCollider2D>() == null)
                        circleCollider = this.gameObject.AddComponent<CircleCollider2D>();
                    else
                        circleCollider = this.gameObject.GetComponent<CircleCollider2D>();

                    // Sizes below 1 are replaced by 10, e.g. radius 0.5 becomes 10, and the public
                    // field itself is overwritten.
                    if (circleRadius < 1f)
                        circleRadius = 10;

                    circleCollider.radius = circleRadius;
                    circleCollider.isTrigger = true;

                    // DestroyImmediate is used because this runs in edit mode, where Destroy
                    // cannot be used; changing the shape field therefore swaps the collider type.
                    if(this.GetComponent<BoxCollider2D>() != null)
                        DestroyImmediate(this.GetComponent<BoxCollider2D>());
                    break;
                case Shape.Rectangle:
                    // Set Settings for the Rectangle Object
                    switch (zoneType)
                    {
                        case ZoneType.Booster:
                            this.name = "ZoneBooster_Rectangle";
                            break;
                        case ZoneType.Glide:
                            this.name = "ZoneGlide_Rectangle";
                            break;
                        case ZoneType.Gravity:
                            this.name = "ZoneGravity_Rectangle";
                            break;
                    }

                    this.transform.parent = zonesGroup;
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 0);

                    BoxCollider2D boxCollider;
                    if (this.GetComponent<BoxCollider2D>() == null)
                        boxCollider = this.gameObject.AddComponent<BoxCollider2D>();
                    else
                        boxCollider = this.gameObject.GetComponent<BoxCollider2D>();

                    if (rectangleWidth < 1f)
                        rectangleWidth = 10;
                    if (rectangleHeight < 1f)
                        rectangleHeight = 10;

                    boxCollider.size = new Vector2(rectangleWidth, rectangleHeight);
                    boxCollider.isTrigger = true;

                    if(this.GetComponent<CircleCollider2D>() != null)
                        DestroyImmediate(this.GetComponent<CircleCollider2D>());
                    break;
            }
        }
        else
        {
            // During play the editor branch is skipped, so changes to the shape or size fields no
            // longer reach the collider.
            downCounter -= Time.deltaTime;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            switch (zoneType)
            {
                case ZoneType.Glide:
                    // downCounter turns negative after the first frame, so an entry then starts a
                    // glide, and further entries within the next second are ignored.
                    if (downCounter < 0f)
                    {
                        other.transform.GetComponent<VehicleMovement2D>().BeginGliding();
                        downCounter = 1f;
                    }
                    break;
            }
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            switch (zoneType)
            {
                case ZoneType.Booster:
                    // Stay fires on every physics step while the player overlaps, so the flag is
                    // set again each step; only the exit handler clears it.
                    other.GetComponent<VehicleMovement2D>().isBoosting = true;
                    break;
                case ZoneType.Glide:
                    other.GetComponent<VehicleMovement2D>().isGliding = true;
                    break;
                case ZoneType.Gravity:
                    // Replaces gravity for the whole scene, e.g. gravityDirection (0, 2, 0) gives
                    // (0, 9.81); leaving the zone does not restore it.
                    Physics2D.gravity = gravityDirection.normalized * 9.81f;
                    break;
                default:

                    break;
            }
        }
    }

    /// <summary>
    /// Exit clears only the booster flag; glide and gravity effects are left unchanged.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            switch (zoneType)
            {
                case ZoneType.Booster:
                    other.GetComponent<VehicleMovement2D>().isBoosting = false;
                    break;
                case ZoneType.Glide:
                    
                    break;
            }
        }
    }
}
