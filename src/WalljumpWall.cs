using UnityEngine;

public class WalljumpWall : MonoBehaviour {
  public WalljumpState state;
  public Tile wall;
  Vector3 awayFromWall, towardsWall;
  Vector3 slidedownvector;
  Renderer renderer;
  bool firstUpdate = true;
  Vector3 initialJumpSpeed;
  CollisionObject collisionObject;
  bool droppingOff;
  short maxDropOffCounter = 10, dropOffCounter;
  static int index;
  int myIndex;
  static int activeIndex;
  Vector3 distanceFromWall;
  CollisionObject wallcollider;
  int slideCounter, maxSlideCounter = 120;
  int walljumpCounter, maxWallJumpCounter = 60;

  void Start( ) {
    collisionObject = GetComponent<CollisionObject>( );
    // Fixed at Start and scaled to 0.2, so each push away from the wall is the same size even
    // after the wall moves.
    awayFromWall = (transform.position - wall.transform.position).normalized * 0.2f;
    towardsWall = wall.transform.position - transform.position;
    // The y component is dropped before normalizing, so only horizontal stick direction is
    // compared against the wall.
    towardsWall = new Vector3(towardsWall.x, 0, towardsWall.z).normalized;
    slidedownvector = new Vector3(0, -0.1f, 0);
    // The static counter gives each wall a distinct number; activeIndex later marks which wall
    // owns the current walljump.
    myIndex = index++;
    // Offset kept so that this object follows a driving wall at a constant distance.
    distanceFromWall = transform.position - wall.transform.position;
    wallcollider = wall.GetComponent<CollisionObject>( );
    renderer = GetComponent<Renderer>( );
  }

  bool userMovesInDirectionOfWall( ) {
    if (GamePadScript.instance.right( ) == 0 && GamePadScript.instance.left( ) == 0 &&
      GamePadScript.instance.up( ) == 0 && GamePadScript.instance.down( ) == 0) {
      return false;
    }
    // A stick direction counts as towards the wall within 45 degrees of it.
    float angle = Vector3.Angle(towardsWall, UserPlayer.instance.translateInputToWorldDirections(GamePadScript.instance.right( ) - GamePadScript.instance.left( ), GamePadScript.instance.up( ) - GamePadScript.instance.down( )));
    Debug.Log("Angle: " + angle);
    return (angle < 45);
  }

  bool userMovesInDirectionFromWall( ) {
    if (GamePadScript.instance.right( ) == 0 && GamePadScript.instance.left( ) == 0 &&
    GamePadScript.instance.up( ) == 0 && GamePadScript.instance.down( ) == 0) {
      return false;
    }
    // Away needs more than 50 degrees, so between 45 and 50 degrees neither test fires and small
    // wobbles do not flip the state.
    return (Vector3.Angle(towardsWall, UserPlayer.instance.translateInputToWorldDirections(GamePadScript.instance.right( ) - GamePadScript.instance.left( ), GamePadScript.instance.up( ) - GamePadScript.instance.down( ))) > 50);
  }

  float xzDiff(Vector3 x, Vector3 y) {
    return abs(x.x - y.x) + abs(x.z - y.z);
  }

  float abs(float x) {
    return (x < 0) ? -x : x;
  }

  void abortSlide( ) {
    UserPlayer.instance.pushByVector(awayFromWall, false);
    UserPlayer.instance.enabled = true;
    UserPlayer.instance.speedz = 0;
    state = WalljumpState.idle;
  }

  float dist(Vector3 x, Vector3 y) {
    return abs(x.x - y.x) + abs(x.y - y.y) + abs(x.z - y.z);
  }

  void Update( ) {
    // When the wall is switched off, a slide in progress is cancelled; idle stops here, but a
    // walljump already under way keeps running.
    if (!wallcollider.enabled || !wallcollider.gameObject.activeInHierarchy) {
      renderer.enabled = false;
      if (state == WalljumpState.slidingDown) {
        abortSlide();
        state = WalljumpState.idle;
      }
      if (state == WalljumpState.idle) return;
    }
    if (wallcollider.enabled && !renderer.enabled) {
      renderer.enabled = true;
    }
    if (firstUpdate) {
      // Read on the first Update rather than in Start, so the player's jump speed is already set
      // up.
      initialJumpSpeed = new Vector3(0, UserPlayer.instance.jumpInitialspeed, 0);
      firstUpdate = false;
    }
    Vector3 translation = slidedownvector;
    if (wall.driving) {
      // Moving the whole delta to the wall position keeps distanceFromWall fixed; while sliding,
      // the wall movement and the slide are added together.
      translation = (wall.transform.position + distanceFromWall) - transform.position;
      transform.position += translation;
      if (state == WalljumpState.slidingDown) {
        translation += slidedownvector;
      }
    }

    // Following the wall above still happens while paused or without the move, so the object stays
    // attached.
    if (GameManager.instance.pauseMenuSwitch || !UserPlayer.instance.moveset.walljump) return;
    switch (state) {
      case WalljumpState.idle:
      //player collides with wall and is moving towards it
      if (collisionObject.collisionDetection(CollisionProvider.instance.collisionObject) && userMovesInDirectionOfWall( )) {
            //nonobot may only walljump if he is currently
            //jumping or falling, not possible otherwise
            if (UserPlayer.instance.jumping || UserPlayer.instance.falling) {
              // The player's own movement is switched off so that only this wall moves him during
              // the slide.
              UserPlayer.instance.enabled = false;
              UserPlayer.instance.jumping = false;
              state = WalljumpState.slidingDown;
              slideCounter = 0;
              UserPlayer.instance.lastTranslation = Vector3.zero;
              activeIndex = myIndex;
              droppingOff = false;
            }
          }
        break;
      case WalljumpState.slidingDown:
      //player slides down wall
      slideCounter++;
      //one wall is active at any given moment, since the other ones can only be used while one is active
      activeIndex = myIndex;
      //if player leaves wall, he slowly falls down
        //the falling is done by lowering the camera using a method that will otherwise not
        //be applicable during walljumping
        UserPlayer.instance.adjustCameraHeight();
        if (UserPlayer.instance.moveset.switchplatformonoff) {
          if (UserPlayer.instance.onOffButton( ) || GamePadScript.instance.onOffButton2()) {
            OnOffMoveAdministrator.onOff( );
          }
        }
        if (userMovesInDirectionFromWall() && !droppingOff) {
          droppingOff = true;
          dropOffCounter = maxDropOffCounter;
        } else {
          //cancelling slide is put off a little by dropOffCounter
          if (droppingOff) {
            // Ten frames of delay before the player drops off, so a brief pull away does not end
            // the slide at once.
            if ((--dropOffCounter) <= 0) {
              abortSlide();
              break;
            }
          }
          if (GamePadScript.instance.jumpButton()) {
            state = WalljumpState.walljumped;
            if (SoundeffectManager.instance) {
              SoundeffectManager.instance.jumpSound.Play();
            }
            UserPlayer.instance.jumping = true;
            UserPlayer.instance.falling = false;
            UserPlayer.instance.speedz = UserPlayer.instance.jumpInitialspeed;
            walljumpCounter = 0;
          }
          else {
            float originalLocalHeight = UserPlayer.instance.transform.localPosition.y;
            UserPlayer.instance.pushByVector(translation,false);
            // If the push leaves the height unchanged, the player is taken to be blocked or
            // landed, and the slide ends.
            if (originalLocalHeight - UserPlayer.instance.transform.localPosition.y == 0 || !collisionObject.collisionDetection(CollisionProvider.instance.collisionObject)) {
              abortSlide();
            }
          }
        }
        break;
      case WalljumpState.walljumped:
        // Jumping onto another wall moves activeIndex, so this wall drops back to idle.
        if (myIndex != activeIndex) {
          state = WalljumpState.idle;
          return;
        }
          //walljump sequence: nonobot jumps of wall, attaching the pushback vector again at some point if he still climbs
        //but has already got away slightly
        //once he gets back its removed again, but only if nonobot is
        //on track to get back to the wall. otherwise the walljump is cancelled and state changed
        //back to idle
        UserPlayer.instance.adjustCameraHeight();
        UserPlayer.instance.walljumpLimiter = true;
        bool moveResult = true;
        // At frame 15 of 60, control goes back to the player while the away push goes on.
        if (++walljumpCounter == (int) maxWallJumpCounter / 4) { //jump timer begins to run out at 3/4 of the counter
        UserPlayer.instance.enabled = true;
      }
        // This also ends early once the player is back in control and neither jumping nor falling,
        // meaning he has landed.
        if (walljumpCounter >= maxWallJumpCounter || (UserPlayer.instance.enabled && !UserPlayer.instance.falling && !UserPlayer.instance.jumping)) { //stops the wall jump immediately (at least set the state back) in case nonobot lands before maxWallJumpCounter has run out
        state = WalljumpState.idle;
        return;
      }
        //adding in movement of wall if there is one
      if (walljumpCounter < maxWallJumpCounter / 4) {
          // For the first 15 frames the jump's upward speed is added to the push; after that only
          // the push away from the wall, plus wall movement if it drives.
          moveResult = UserPlayer.instance.pushByVector(awayFromWall + (!wall.driving ? initialJumpSpeed : initialJumpSpeed + translation), false);
        }
        else {
          moveResult = UserPlayer.instance.pushByVector(!wall.driving ? awayFromWall : awayFromWall + translation, false);
      }
        if (!moveResult) {
          state = WalljumpState.idle;
          Debug.Log("ABORT");
          UserPlayer.instance.enabled = true;
          //something went wrong and nonobot might be in danger of falling through,
          //so its set back to normal controls
        }

        if (GamePadScript.instance.stompButton( )) {
          state = WalljumpState.idle;
          UserPlayer.instance.walljumpLimiter = false;
          UserPlayer.instance.enabled = true;
          UserPlayer.instance.stomping = true;
        }
        break;
    }
  }
}
