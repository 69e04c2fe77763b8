/*
 * Drives a mechanic character through a chain of garage tasks: paint, head repair, bonnet, engine
 * check, oil change and tyre swap. Entering a trigger zone, matched by GameObject name, locks the
 * joystick, snaps the player to a marker child of the zone and shows that task's button. Each
 * button handler plays an animation on this object, on AdvanceCharacter or on TyrePickCharacter,
 * then starts a coroutine timed from a clip length that swaps visible props, shows the next button
 * or sets GameSetup.isLevelFinish. The counter times is shared by the paint, head and tyre
 * handlers, so the branch each press takes depends on every earlier press. Hitting an object named
 * "tyre" or a "HitCollider" trigger turns on ragdoll for five seconds.
 */
using UnityEngine;
using System.Collections;


public class MechanicPlay : MonoBehaviour {

	public GameObject AdvanceCharacter;
	public GameObject TyrePickCharacter;
	public GameObject ToolBoxButton;
	public GameObject JoyStick;
	public GameObject PaintButton;
	public GameObject HeadButton;
	public GameObject BonnetButton;
	public GameObject EngineCheckButton;
	public GameObject OilButton;
	public GameObject TyreButton;
	public GameObject Spotlight;
	public GameObject puncturetyreincar;
    public GameObject puncturetyreinhand;
	public GameObject CompleteTyreinhand;
	public GameObject puncturetyreonfloor;
    public GameObject puncturetyreonfloornearStop;
	public GameObject CompleteTyreNearStop;
	public GameObject TyreDropButton;
	public GameObject TyrePickButton;
	public GameObject TyreFinalDropButton;
	public GameObject Completetyrenearcar;
	public GameObject Car;
	public GameObject CarBonnet;
	public GameObject oilchangebox;
	public GameObject toolparking;
	public GameObject PaintParkings;
	public GameObject HeadParkings;
	public GameObject Fire;
	public Material HalfCrash;
	public Material CompleteClean;
	/// <summary>
	/// Set to false in Start; the parameter of OnControllerColliderHit has the same name and hides
	/// this field inside that method.
	/// </summary>
	public bool hit;
	AudioSource audioSource;
	/// <summary>
	/// Child index 1 of the parking zone last entered, used as the snap position and rotation for
	/// the player and the helper character.
	/// </summary>
	Transform RefChild;
	/// <summary>
	/// Press counter with no reset in this class, incremented by PaintButtonPressed,
	/// HeadButtonPressed and TyreButtonPressed alike.
	/// </summary>
	int times;
	/// <summary>
	/// Stays false until the first head press, so only that press plays LRStart; later presses
	/// choose between the repair clips.
	/// </summary>
	bool headtoggle;
	
	// Use this for initialization
	void Start () {
		hit=false;
		// These values replace whatever the CharacterController had in the Inspector.
		GetComponent<CharacterController>().radius = 5.45f;
		GetComponent<CharacterController>().height = 24.67f;
		// Only assigned when the main camera has an AudioSource; otherwise audioSource stays null.
		if(GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AudioSource>()){
			audioSource=GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AudioSource>();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Started with 5 seconds by all three hit handlers; it turns ragdoll off and makes the
	/// joystick visible again even when the caller never hid it.
	/// </summary>
	IEnumerator RagdollToNormal(float timeDelay){
		yield return new WaitForSeconds(timeDelay);
		this.GetComponent<RagdollEffectHandling>().RagdollEffect(false);
		JoyStick.GetComponent<EasyJoystick>().visible=true;
	}
	
	void OnControllerColliderHit(ControllerColliderHit hit){
		Debug.Log("Hitted");
		// Hits reported while the CharacterController moves are matched by name, so any object
		// called "tyre" knocks the player down and hides the joystick until RagdollToNormal runs.
		if(hit.gameObject.name=="tyre"){
			Debug.Log("tYREHitted");
			GetComponent<RagdollEffectHandling>().RagdollEffect(true);
			JoyStick.GetComponent<EasyJoystick>().visible=false;
			StartCoroutine(RagdollToNormal(5.0f));
		}
	}
	void OnCollisionEnter(Collision Colinfo){
		if(Colinfo.gameObject.name=="tyre"){
			GetComponent<RagdollEffectHandling>().RagdollEffect(true);
			// Deactivating the tyre stops it from knocking the player down again on the next
			// contact.
			Colinfo.gameObject.SetActive(false);
			StartCoroutine(RagdollToNormal(5.0f));
		}
	}
	//parkings
	void OnTriggerEnter(Collider Colinfo){
		// Parking branches below share one pattern: hide the zone's mesh and child 0, disable its
		// BoxCollider so it cannot fire again, disable the joystick, snap to child 1, play an idle
		// clip and show one button. Each zone therefore needs at least two children.
		if(Colinfo.gameObject.name=="HitCollider"){
			GetComponent<RagdollEffectHandling>().RagdollEffect(true);
			Colinfo.gameObject.SetActive(false);
			StartCoroutine(RagdollToNormal(5.0f));
		}
		// Unlike the other parkings, this keeps its collider enabled so OnTriggerExit can reverse
		// it when the player walks away.
		if(Colinfo.gameObject.name=="ToolParking"){
			Colinfo.gameObject.GetComponent<MeshRenderer>().enabled=false;
			Colinfo.transform.GetChild(0).gameObject.SetActive(false);
			ToolBoxButton.SetActive(true);
		}
		if(Colinfo.gameObject.name=="PaintParking"){
			Colinfo.gameObject.GetComponent<MeshRenderer>().enabled=false;
			Colinfo.gameObject.GetComponent<BoxCollider>().enabled=false;
			Colinfo.transform.GetChild(0).gameObject.SetActive(false);
			JoyStick.GetComponent<EasyJoystick>().enabled=false;
			RefChild=Colinfo.transform.GetChild(1);
			transform.position=RefChild.position;
			transform.rotation=RefChild.rotation;
			transform.GetComponent<Animation>().CrossFade("Idle");
			PaintButton.SetActive(true);
		}
		if(Colinfo.gameObject.name=="HeadParking"){
			Colinfo.gameObject.GetComponent<MeshRenderer>().enabled=false;
			Colinfo.gameObject.GetComponent<BoxCollider>().enabled=false;
			Colinfo.transform.GetChild(0).gameObject.SetActive(false);
			JoyStick.GetComponent<EasyJoystick>().enabled=false;
			RefChild=Colinfo.transform.GetChild(1);
			transform.position=RefChild.position;
			transform.rotation=RefChild.rotation;
			// The helper is moved to the same marker so that, once a button handler activates it,
			// it appears exactly where the player was snapped.
			AdvanceCharacter.transform.position=RefChild.position;
			AdvanceCharacter.transform.rotation=RefChild.rotation;
			transform.GetComponent<Animation>().CrossFade("Idle");
			HeadButton.SetActive(true);
		}
		if(Colinfo.gameObject.name=="OilChangeParking"){
			Colinfo.gameObject.GetComponent<MeshRenderer>().enabled=false;
			Colinfo.gameObject.GetComponent<BoxCollider>().enabled=false;
			Colinfo.transform.GetChild(0).gameObject.SetActive(false);
			JoyStick.GetComponent<EasyJoystick>().enabled=false;
			RefChild=Colinfo.transform.GetChild(1);
			transform.position=RefChild.position;
			transform.rotation=RefChild.rotation;
			AdvanceCharacter.transform.position=RefChild.position;
			AdvanceCharacter.transform.rotation=RefChild.rotation;
			oilchangebox.SetActive(true);
			transform.GetComponent<Animation>().CrossFade("Idle");
			OilButton.SetActive(true);
		}
		if(Colinfo.gameObject.name=="BonnetParking"){
			Colinfo.gameObject.GetComponent<MeshRenderer>().enabled=false;
			Colinfo.gameObject.GetComponent<BoxCollider>().enabled=false;
			Colinfo.transform.GetChild(0).gameObject.SetActive(false);
			JoyStick.GetComponent<EasyJoystick>().enabled=false;
			RefChild=Colinfo.transform.GetChild(1);
			transform.position=RefChild.position;
			transform.rotation=RefChild.rotation;
			AdvanceCharacter.transform.position=RefChild.position;
			AdvanceCharacter.transform.rotation=RefChild.rotation;
			transform.GetComponent<Animation>().CrossFade("Idle");
			BonnetButton.SetActive(true);
		}
		if(Colinfo.gameObject.name=="TyreParking"){
			Colinfo.gameObject.GetComponent<MeshRenderer>().enabled=false;
			Colinfo.gameObject.GetComponent<BoxCollider>().enabled=false;
			Colinfo.transform.GetChild(0).gameObject.SetActive(false);
			// Tyre zones each activate a sibling under their shared parent: index 1 here, 2 for
			// TyreDropParking and 3 for TyrePickParking, which opens the next station of the tyre
			// chain.
			Colinfo.transform.parent.GetChild(1).gameObject.SetActive(true);
			JoyStick.GetComponent<EasyJoystick>().enabled=false;
			RefChild=Colinfo.transform.GetChild(1);
			transform.position=RefChild.position;
			transform.rotation=RefChild.rotation;
			AdvanceCharacter.transform.position=RefChild.position;
			AdvanceCharacter.transform.rotation=RefChild.rotation;
			transform.GetComponent<Animation>().CrossFade("Idle");
			TyreButton.SetActive(true);
		}
		if(Colinfo.gameObject.name=="TyreDropParking"){
			Colinfo.gameObject.GetComponent<MeshRenderer>().enabled=false;
			Colinfo.gameObject.GetComponent<BoxCollider>().enabled=false;
			Colinfo.transform.GetChild(0).gameObject.SetActive(false);
			Colinfo.transform.parent.GetChild(2).gameObject.SetActive(true);
			JoyStick.GetComponent<EasyJoystick>().enabled=false;
			RefChild=Colinfo.transform.GetChild(1);
			transform.position=RefChild.position;
			transform.rotation=RefChild.rotation;
			TyrePickCharacter.transform.position=RefChild.position;
			TyrePickCharacter.transform.rotation=RefChild.rotation;
			// The tyre stations use the carrying idle instead of "Idle" because the player arrives
			// holding a tyre.
			transform.GetComponent<Animation>().CrossFade("TyreIdleStanding");
			TyreDropButton.SetActive(true);
		}
		if(Colinfo.gameObject.name=="TyrePickParking"){
			Colinfo.gameObject.GetComponent<MeshRenderer>().enabled=false;
			Colinfo.gameObject.GetComponent<BoxCollider>().enabled=false;
			Colinfo.transform.GetChild(0).gameObject.SetActive(false);
			Colinfo.transform.parent.GetChild(3).gameObject.SetActive(true);
			JoyStick.GetComponent<EasyJoystick>().enabled=false;
			RefChild=Colinfo.transform.GetChild(1);
			transform.position=RefChild.position;
			transform.rotation=RefChild.rotation;
			TyrePickCharacter.transform.position=RefChild.position;
			TyrePickCharacter.transform.rotation=RefChild.rotation;
			transform.GetComponent<Animation>().CrossFade("TyreIdleStanding");
			TyrePickButton.SetActive(true);
		}
		if(Colinfo.gameObject.name=="TyreFinalDropParking"){
			Colinfo.gameObject.GetComponent<MeshRenderer>().enabled=false;
			Colinfo.gameObject.GetComponent<BoxCollider>().enabled=false;
			Colinfo.transform.GetChild(0).gameObject.SetActive(false);
			JoyStick.GetComponent<EasyJoystick>().enabled=false;
			RefChild=Colinfo.transform.GetChild(1);
			transform.position=RefChild.position;
			transform.rotation=RefChild.rotation;
			TyrePickCharacter.transform.position=RefChild.position;
			TyrePickCharacter.transform.rotation=RefChild.rotation;
			transform.GetComponent<Animation>().CrossFade("TyreIdleStanding");
			TyreFinalDropButton.SetActive(true);
		}
	}
	
	void OnTriggerExit(Collider Colinfo){
		// Only the tool zone is handled on exit: its marker comes back, the tool button hides and
		// the static ToolBoxHandler.Toolkiton flag is cleared.
		if(Colinfo.gameObject.name=="ToolParking"){
			Colinfo.gameObject.GetComponent<MeshRenderer>().enabled=true;
			Colinfo.transform.GetChild(0).gameObject.SetActive(true);
			ToolBoxButton.SetActive(false);
			ToolBoxHandler.Toolkiton=false;
		}
	}
	
	/// <summary>
	/// The button is hidden until PaintDelay shows it again, so one press runs one paint cycle. The
	/// delay is based on the Animation component's default clip length minus 4.
	/// </summary>
	public void PaintButtonPressed(){
		times++;
		PaintButton.SetActive(false);
		transform.GetComponent<Animation>().wrapMode=WrapMode.Once;
		transform.GetComponent<Animation>().CrossFade("Paint");
		StartCoroutine(PaintDelay(transform.GetComponent<Animation>().clip.length-4.0f));
	}
	
	/// <summary>
	/// Example with time = 6: sound starts after 3.5 s and stops 5.5 s later, the material is
	/// swapped, and the button returns 6 s after that, 15 s after the press.
	/// </summary>
	IEnumerator PaintDelay(float time){
		Debug.Log(time);
		yield return new WaitForSeconds(time-2.5f);
		GameObject.FindGameObjectWithTag("paintsound").GetComponent<AudioSource>().enabled=true;
		yield return new WaitForSeconds(time-0.5f);
		GameObject.FindGameObjectWithTag("paintsound").GetComponent<AudioSource>().enabled=false;
		// Renderer.materials returns a copy of the array, so the modified array must be assigned
		// back. The car named "limo1" keeps its body material in slot 0, other cars in slot 2.
		if(times==2){
			Material[] mats =  Car.GetComponent<Renderer>().materials;
			if(Car.name =="limo1"){
				mats[0] = HalfCrash;
			}
			else{
				mats[2] = HalfCrash;
			}
			Car.GetComponent<Renderer>().materials = mats;
		}
		if(times==4){
			Material[] mats =  Car.GetComponent<Renderer>().materials;
			if(Car.name =="limo1"){
				mats[0] = CompleteClean;
			}
			else{
				mats[2] = CompleteClean;
			}
			Car.GetComponent<Renderer>().materials = mats;
		}
		yield return new WaitForSeconds(time);
		PaintButton.SetActive(true);
		// After odd presses the button stays visible for the next coat. After press 2 control
		// returns and PaintParkings child 1 is activated; after press 4 the level finishes.
		if(times==2){
			PaintButton.SetActive(false);
			JoyStick.GetComponent<EasyJoystick>().enabled=true;
			transform.GetComponent<Animation>().wrapMode=WrapMode.PingPong;
			PaintParkings.transform.GetChild(1).gameObject.SetActive(true);
		}
		if(times==4){
			PaintButton.SetActive(false);
			JoyStick.GetComponent<EasyJoystick>().enabled=true;
			transform.GetComponent<Animation>().wrapMode=WrapMode.PingPong;
			GameSetup.isLevelFinish=true;
		}
	}
	
	
	/// <summary>
	/// Starting from times = 0, press 1 plays LRStart, presses 2 and 3 play LRepairloop and press 4
	/// plays LRRepair, which ends the level through FinalHeadDelay.
	/// </summary>
	public void HeadButtonPressed(){
		times++;
		
		if(!headtoggle){
			headtoggle=true;
			HeadButton.SetActive(false);
			AdvanceCharacter.SetActive(true);
			// Hides the object tagged "instruments" while the helper performs; the player's child
			// 1 is hidden for the same span.
			GameObject.FindGameObjectWithTag("instruments").SetActive(false);
			transform.GetChild(1).gameObject.SetActive(false);
			AdvanceCharacter.transform.GetComponent<Animation>().wrapMode=WrapMode.Once;
			AdvanceCharacter.transform.GetComponent<Animation>().CrossFade("LRStart");
			// HeadDelay only shows the button again after the start clip's length; the repair
			// branches use FinalHeadDelay instead.
			StartCoroutine(HeadDelay(AdvanceCharacter.transform.GetComponent<Animation>().clip.length));
		}
		else if(times==4){
			HeadButton.SetActive(false);
			AdvanceCharacter.transform.GetComponent<Animation>().CrossFade("LRRepair"); 
			StartCoroutine(FinalHeadDelay(AdvanceCharacter.transform.GetComponent<Animation>().clip.length));
		}
		else{
			HeadButton.SetActive(false);
			AdvanceCharacter.transform.GetComponent<Animation>().CrossFade("LRepairloop");
			StartCoroutine(FinalHeadDelay(AdvanceCharacter.transform.GetComponent<Animation>().clip.length));
		}
	}
	
	IEnumerator HeadDelay(float time){
		yield return new WaitForSeconds(time);
		HeadButton.SetActive(true);
	}
	
	/// <summary>
	/// Example with time = 6 on press 4: sound and spotlight turn on at 4.5 s, the wait continues
	/// to 10.5 s, and the level finishes 8 s later at 18.5 s. Other presses show the button again
	/// at 10.5 s.
	/// </summary>
	IEnumerator FinalHeadDelay(float time){
		yield return new WaitForSeconds(time-1.5f);
		if(times==4){
			GameObject.FindGameObjectWithTag("paintsound").GetComponent<AudioSource>().enabled=true;
			Spotlight.SetActive(true);
		}
		yield return new WaitForSeconds(time);
		if(times==4){
			yield return new WaitForSeconds(time+2.0f);
			GameSetup.isLevelFinish=true;
		}
		else{
			HeadButton.SetActive(true);
		}
		
	}
	
	public void BonnetButtonPressed(){
		// Fire is optional; the check skips it when it is not assigned.
		if(Fire){
			Fire.SetActive(true);
		}
		BonnetButton.SetActive(false);
		AdvanceCharacter.SetActive(true);
		transform.GetChild(1).gameObject.SetActive(false);
		AdvanceCharacter.transform.GetComponent<Animation>().wrapMode=WrapMode.Once;
		AdvanceCharacter.transform.GetComponent<Animation>().CrossFade("BonnetAnim");
		StartCoroutine(BonnetDelay(AdvanceCharacter.transform.GetComponent<Animation>().clip.length));
	}
	
	/// <summary>
	/// The bonnet tween is enabled 1.7 s before the first clip length has passed, and the engine
	/// button appears after a second full clip length, 2*time − 1.7 s after the press.
	/// </summary>
	IEnumerator BonnetDelay(float time){
		yield return new WaitForSeconds(time-1.7f);
		CarBonnet.GetComponent<TweenRotation>().enabled=true;
		yield return new WaitForSeconds(time);
		EngineCheckButton.SetActive(true);
		
	}
	
	public void EngineCheckButtonPressed(){
		EngineCheckButton.SetActive(false);
		AdvanceCharacter.transform.GetComponent<Animation>().CrossFade("EngineCheck");
		StartCoroutine(EngineCheckDelay(AdvanceCharacter.transform.GetComponent<Animation>().clip.length));
	}
	
	/// <summary>
	/// After the check clip plus 5 s, the fire is put out, the player takes back control and
	/// toolparking is activated, which opens the ToolParking branch of OnTriggerEnter.
	/// </summary>
	IEnumerator EngineCheckDelay(float time){
		yield return new WaitForSeconds(time+5.0f);
		if(Fire){
			Fire.SetActive(false);
		}
		transform.GetChild(1).gameObject.SetActive(true);
		JoyStick.GetComponent<EasyJoystick>().enabled=true;
		AdvanceCharacter.SetActive(false);
		toolparking.SetActive(true);
	}
	
	
	public void OilButtonPressed(){
		OilButton.SetActive(false);
		AdvanceCharacter.SetActive(true);
		transform.GetChild(1).gameObject.SetActive(false);
		AdvanceCharacter.transform.GetComponent<Animation>().wrapMode=WrapMode.Once;
		GameObject.FindGameObjectWithTag("instruments").SetActive(false);
		AdvanceCharacter.transform.GetComponent<Animation>().CrossFade("OilPour"); 
		// Invoke finds BonnetCrash by its string name, so renaming that method breaks this call
		// without a compile error.
		Invoke("BonnetCrash",3.5f);
		StartCoroutine(OilButtonDelay(AdvanceCharacter.transform.GetComponent<Animation>().clip.length));
	}
	
	public void  BonnetCrash(){
		// Enabling the bonnet's Animation component is how this crash is shown.
		CarBonnet.GetComponent<Animation>().enabled=true;
	}
	
	IEnumerator OilButtonDelay(float time){
		// The oil task has a single step: the level finishes 3 s after the clip length.
		yield return new WaitForSeconds(time+3.0f);
		GameSetup.isLevelFinish=true;
	}
	
	/// <summary>
	/// Starting from times = 0, press 1 sits the helper down, presses 2 to 5 play TyreOpening with
	/// sound, and press 6 moves the punctured tyre from the car to the floor and starts the
	/// pick-up.
	/// </summary>
	public void TyreButtonPressed(){
		times++;
		if(times==1){
			TyreButton.SetActive(false);
			AdvanceCharacter.SetActive(true);
			transform.GetChild(1).gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("instruments").SetActive(false);
			AdvanceCharacter.transform.GetComponent<Animation>().wrapMode=WrapMode.Once;
			AdvanceCharacter.transform.GetComponent<Animation>().CrossFade("Tyresitting");
			StartCoroutine(TyreDelay(AdvanceCharacter.transform.GetComponent<Animation>().clip.length));
		}
		else if(times<=5){
			TyreButton.SetActive(false);
			AdvanceCharacter.transform.GetComponent<Animation>().CrossFade("TyreOpening");
			GameObject.FindGameObjectWithTag("paintsound").GetComponent<AudioSource>().enabled=true;
			StartCoroutine(TyreDelay(AdvanceCharacter.transform.GetComponent<Animation>().clip.length));
		}
		else{
			TyreButton.SetActive(false);
			AdvanceCharacter.SetActive(false);
			puncturetyreincar.SetActive(false);
			puncturetyreonfloor.SetActive(true);
			TyrePickCharacter.SetActive(true);
			StartCoroutine(FinalTyrePickDelay(TyrePickCharacter.transform.GetComponent<Animation>().clip.length));
		}
	}
	
	IEnumerator TyreDelay(float time){
		yield return new WaitForSeconds(time);
			// This also disables the sound after the first press, where it was never enabled,
			// which has no further effect.
			GameObject.FindGameObjectWithTag("paintsound").GetComponent<AudioSource>().enabled=false;
			TyreButton.SetActive(true);
	}
	
	IEnumerator FinalTyreDelay(float time){
		yield return new WaitForSeconds(time);
		TyreButton.SetActive(true);
	}
	
	/// <summary>
	/// Example with time = 5: the floor tyre moves to the hand at 2.5 s, and control returns at 7.5
	/// s with JoyStickHandler.istyreinhand set for the carrying state.
	/// </summary>
	IEnumerator FinalTyrePickDelay(float time){
		yield return new WaitForSeconds(time-2.5f);
		puncturetyreonfloor.SetActive(false);
		puncturetyreinhand.SetActive(true);
		yield return new WaitForSeconds(time);
		JoyStickHandler.istyreinhand=true;
		transform.GetChild(1).gameObject.SetActive(true);
		transform.GetComponent<Animation>().CrossFade("TyreIdleStanding");
		JoyStick.GetComponent<EasyJoystick>().enabled=true;
		TyrePickCharacter.SetActive(false);
		
	}
	
	public void TyreDropButtonPressed(){
	
		TyreDropButton.SetActive(false);
		transform.GetChild(1).gameObject.SetActive(false);
		TyrePickCharacter.SetActive(true);
		// Speed −1 with time set to the clip's length plays Tyrelifting backwards, so the lifting
		// clip serves as a put-down.
		TyrePickCharacter.GetComponent<Animation>()["Tyrelifting"].speed=-1;
		TyrePickCharacter.GetComponent<Animation>()["Tyrelifting"].time =TyrePickCharacter.GetComponent<Animation>()["Tyrelifting"].length;
		// The wait is based on TyrePickCharacter's default clip length, not on Tyrelifting's
		// length.
		StartCoroutine(FinalTyreDropDelay(TyrePickCharacter.transform.GetComponent<Animation>().clip.length));
	}
	
	IEnumerator FinalTyreDropDelay(float time){
		// The tyre appears near the stop 0.5 s before one clip length; the hand copy hides at the
		// same moment, and the carry flag clears after a second clip length.
		yield return new WaitForSeconds(time-0.5f);
		puncturetyreonfloornearStop.SetActive(true);
		puncturetyreinhand.SetActive(false);
		yield return new WaitForSeconds(time);
		JoyStickHandler.istyreinhand=false;
		transform.GetChild(1).gameObject.SetActive(true);
		transform.GetComponent<Animation>().CrossFade("Idle");
		JoyStick.GetComponent<EasyJoystick>().enabled=true;
		TyrePickCharacter.SetActive(false);
		
	}
	
	public void TyrePickButtonPressed(){
		TyrePickButton.SetActive(false);
		transform.GetChild(1).gameObject.SetActive(false);
		TyrePickCharacter.SetActive(true);
		TyrePickCharacter.GetComponent<Animation>()["Tyrelifting"].speed=1;
		// Resetting speed and time undoes the reverse settings left by the drop handlers, so the
		// clip runs forward from its start.
		TyrePickCharacter.GetComponent<Animation>()["Tyrelifting"].time =0;
		TyrePickCharacter.GetComponent<Animation>().CrossFade("Tyrelifting");
		StartCoroutine(FinalTyrePickDelayNearStop(TyrePickCharacter.transform.GetComponent<Animation>().clip.length));
		
	}
	IEnumerator FinalTyrePickDelayNearStop(float time){
		// The complete tyre moves from near the stop to the hand 2.5 s before one clip length;
		// control returns after a second clip length.
		yield return new WaitForSeconds(time-2.5f);
		CompleteTyreNearStop.SetActive(false);
		CompleteTyreinhand.SetActive(true);
		yield return new WaitForSeconds(time);
		JoyStickHandler.istyreinhand=true;
		transform.GetChild(1).gameObject.SetActive(true);
		transform.GetComponent<Animation>().CrossFade("TyreIdleStanding");
		JoyStick.GetComponent<EasyJoystick>().enabled=true;
		TyrePickCharacter.SetActive(false);
		
	}
	
	public void TyreFinalDropButtonPressed(){
		TyreFinalDropButton.SetActive(false);
		transform.GetChild(1).gameObject.SetActive(false);
		TyrePickCharacter.SetActive(true);
		// Same reverse playback as TyreDropButtonPressed, this time for the final drop beside the
		// car.
		TyrePickCharacter.GetComponent<Animation>()["Tyrelifting"].speed=-1;
		TyrePickCharacter.GetComponent<Animation>()["Tyrelifting"].time =TyrePickCharacter.GetComponent<Animation>()["Tyrelifting"].length;
		StartCoroutine(FinalTyreDropButtonDelay(TyrePickCharacter.transform.GetComponent<Animation>().clip.length));
		
	}
	
	IEnumerator FinalTyreDropButtonDelay(float time){
		// Unlike FinalTyreDropDelay, the carry flag clears before any wait. Both hand tyres hide
		// at time − 1.5, and the level finishes without giving the joystick back.
		JoyStickHandler.istyreinhand=false;
		yield return new WaitForSeconds(time-1.5f);
		puncturetyreinhand.SetActive(false);
		CompleteTyreinhand.SetActive(false);
		Completetyrenearcar.SetActive(true);
		yield return new WaitForSeconds(time);
		GameSetup.isLevelFinish=true;
	}
}
