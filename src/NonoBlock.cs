/*
 * Collectible blocks share a static table of up to 100 entries indexed by myIndex, plus one
 * checkmark per index. The block at index 0 spins each frame and publishes its rotation, which
 * nearby uncollected blocks copy. Touching a block marks it, plays the effect and sound, counts it
 * and stores it in the level's save; blocks already saved are hidden on their first update. Each
 * block can register a static shadow, which is hidden once the block is collected.
 */
using UnityEngine;

public class NonoBlock : MonoBehaviour {
    
    public float shadowDistance = 0.5f;
    public Color collectionEffectColor = Color.gray;
    private new Renderer renderer;
    private CollisionObject collisionObject;
    
    public NonoBlock synchroNono;
    public GameObject synchroObject;
    public bool synchronised;
    private bool initialised = false;
    private bool collectInfoFromSave = false;
    
    private static NonoBlock[] nonos;
    public short myIndex;
    public Vector3 orientation;
    public bool exactOrientation;
    public GameObject parent;
    public bool rotatedShadow;
    public bool blockStaticShadowByOrientation;
    private static Quaternion globalRotation;
    private int shadowIndex = -1;
    public int shadowInRotation;
    public bool useStaticShadow = true;
	// Use this for initialization
	void Start () { 
		renderer = GetComponent<Renderer>();
		collisionObject = GetComponent<CollisionObject>();
		// The first block to Start, or the first after the slot-0 block is destroyed, rebuilds the
		// table and clears every checkmark; myIndex must be below 100.
		if (nonos == null || nonos[0] == null) {
		   nonos = new NonoBlock[100];
		   nonocount = 0;
		   nonos[0] = this;
		   for (int i = 0; i < 100; ++i) {
		      nonoCheckmark[i] = false;
		   }
		}
		
		
		nonos[myIndex] = this;
		nonoCheckmark[myIndex] = false;
		// Blocks flagged blockStaticShadowByOrientation skip the shadow here; addShadow is public
		// for later registration.
		if (!blockStaticShadowByOrientation) addShadow();
		init();
	}
	
	public void addShadow() {
	   // Registers only when static shadows are wanted, the component is enabled and the renderer
	   // is missing or visible; the dynamic shadow is turned off in favour of the registered one.
	   if (useStaticShadow && enabled){
           if (renderer == null || renderer.enabled) {
	          GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off; //don't add dynamic shadow
	          // Rotated shadows carry the orientation and are tied to the parent when one is set,
	          // otherwise to exactOrientation.
	          if (rotatedShadow){
	             if (parent != null) {
	                shadowIndex = SquareStaticShadowDrop.instance.registerStaticShadow(
	               transform.position - new Vector3(0, shadowDistance, 0),
	               new Vector3(1, 1, 0.1f),
	               Quaternion.Euler(orientation),
	               parent);
	             } else {
	                shadowIndex = SquareStaticShadowDrop.instance.registerStaticShadow(
	               transform.position - new Vector3(0, shadowDistance, 0),
	               new Vector3(1, 1, 0.1f),
	               Quaternion.Euler(orientation),
	               exactOrientation);
	             }
	          }else{
	             shadowIndex = SquareStaticShadowDrop.instance.registerStaticShadow(
	               transform.position - new Vector3(0, shadowDistance, 0),
	               new Vector3(1, 1, 0.1f));
	          }
           }
       }
	}
	
	private static short nonocount = 0;
	public static short collectedNonos = 0;
	private static bool[] nonoCheckmark = new bool[100];
	
	private void init() {
        // Without save data, initialised stays false and Update retries each frame.
        if (GameManager.savedata == null) return;
		initialised = true;
		if (GameManager.instance.getNonoFromSave(GameManager.instance.levelIndex, myIndex)) 
			collectInfoFromSave = true;
	}
	
	/// <summary>
	/// Spins the slot-0 block by 2 degrees and republishes the shared rotation, the same step that
	/// block takes in its own Update.
	/// </summary>
	public static void rotate() {
        if (nonos == null || nonos[0] == null) {
            return;
        }
		nonos[0].transform.Rotate(Vector3.right, 2.0f);
		globalRotation = nonos[0].transform.rotation;
	}
	
	public bool isCollected() {
	   return nonoCheckmark[myIndex];
	}
	
	// Update is called once per frame
	void Update () {
		if (!initialised) init();
		
			// The collision radius follows scale: an x scale of 2 gives radius 3.
			collisionObject.radius = transform.localScale.x * 1.5f;
			
	  if (synchronised) {
	  	// A synchronised block takes its partner's index, so both share one checkmark, and it
	  	// hides itself and its shadow while synchroObject is inactive.
	  	myIndex = synchroNono.myIndex;
	      if (!synchroObject.active) {
	          renderer.enabled = false;
	          if (shadowIndex != -1) {
	             SquareStaticShadowDrop.instance.setInvisible(shadowIndex); 
	          }
	          return;
	      }else if(!nonoCheckmark[myIndex]){
	            renderer.enabled = true;
	        }
	    }
		    
		if (myIndex == 0) {
			transform.Rotate(Vector3.right, 2.0f);
			globalRotation = transform.rotation;
		}
		// A saved or already-marked block is hidden; slot 0 stays enabled because it drives the
		// shared rotation.
		if (collectInfoFromSave || nonoCheckmark[myIndex]) {
			nonoCheckmark[myIndex] = true;
			
			if(renderer.enabled){ //only initial
				renderer.enabled = false;
			}
			
			if (myIndex != 0) enabled = false;
			
			if (shadowIndex != -1) {
			   SquareStaticShadowDrop.instance.setInvisible(shadowIndex);
			}
		    return;
		}
		Vector3 userpos = UserPlayer.instance.transform.position;
		Vector3 pos = transform.position;
		// Blocks more than 100 units from the player on x or z skip rotation and pickup.
		if (Mathf.Abs(userpos.x - pos.x) > 100 || Mathf.Abs(userpos.z - pos.z) > 100){
			return;
		}
		
		transform.rotation = globalRotation;
		if (collisionObject.collisionDetection(CollisionProvider.instance.collisionObject)) {
			nonoCheckmark[myIndex] = true;
			ItemCollectionEffect.collect(transform.position, collectionEffectColor, 0);
			if(renderer.enabled){ //only initial
				renderer.enabled = false;
			}
			if (myIndex != 0) enabled = false;
			
			// Counts only pickups made this session; blocks restored from the save are not
			// counted.
			collectedNonos++;
			
			if(SoundeffectManager.instance) SoundeffectManager.instance.nonoSound.Play();
			GameManager.instance.setNonoInSave(GameManager.instance.levelIndex, myIndex, true);
			if (shadowIndex != -1) {
			   SquareStaticShadowDrop.instance.setInvisible(shadowIndex);
			}
		}
	}
}
