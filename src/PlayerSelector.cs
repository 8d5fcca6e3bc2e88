/*
 * Builds a horizontal carousel of characters, with one PlayerSlot per sprite. Each slot's locked
 * or unlocked state comes from the saved lock statuses, and the rebuilt list is saved again. While
 * the player-select panel is opaque, Update raycasts each frame to find the slot in front and
 * enlarges it. It also turns mouse or touch drags into a speed that eases back to zero, moves the
 * carousel and clamps it to the slot range. Slot clicks arrive in PlayerClickedUnlockButton, which
 * selects an unlocked character or spends gems to unlock one, saving through Data after each
 * change.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerSelector : MonoBehaviour {
    public static PlayerSelector Instance = null;
    public Sprite[] allPlayerSprites;
    public CanvasGroup purchaseWindowCanvasGroup;
    public Text purchaseWindowTitleText;
    public Text purchaseWindowMessageText;
    public Text purchaseWindowAmtText;
    private int totalNumberOfPlayers;
    public GameObject playerSlotTemplate;
    public RectTransform templateSpawnLoc;
    private bool pointerDown;
    private float gameObjXPos;
    private float previousGameObjXPos;
    private float startMousePosX;
    private float endMousePosX;
    private float mouseDragAmt;
    public float swipeAndMoveSpeedMultiplier;
    /// <summary>
    /// Indexed by player number, in creation order; later lookups use the same index as
    /// allPlayerSprites.
    /// </summary>
    private List<PlayerSlot> pSlotsList = new List<PlayerSlot>();
    private List<int> lockStateList = new List<int>();
    private RectTransform lastSpriteRect;
    public Vector3 subsequentPlayerOffset;
    public Transform templateSpawnLocParent;
    public Transform rayCastSourceTrans;
    public Vector3 casterXPosRightSide;
    public Vector3 casterXPosLeftSide;
    public Sprite playerSprite;
    public Color unlockedColor;
    public Color lockedColor;
    public Color invisibleColor;
    public RaycastHit playerHit;
    int localCurrentViewedPlayer;
    int localLastViewedPlayer;
    /// <summary>
    /// Local x of the last slot; its negative is the left-hand limit the carousel parent may move
    /// to.
    /// </summary>
    float endingPos;

	void Awake () {
	    // The first selector becomes Instance; any later one destroys its own GameObject, so slots
	    // always report to a single selector.
	    if (Instance == null)
	    {
            Instance = this;
	    }
        else if (Instance != this)
	    {
            Destroy(gameObject);
	    }

	}

	// Use this for initialization
	void Start ()
	{
		// Init must come first, because ScaleFirstPlayerAutomatically reads pSlotsList[0] and so
		// needs at least one sprite.
		Init();
		ScaleFirstPlayerAutomatically();
	}

	void IncreaseUISpawnPos(){
		// Each call shifts the spawn marker by subsequentPlayerOffset, so with an offset of
		// (300,0,0) the slots land at 0, 300, 600 and so on.
		templateSpawnLoc.localPosition += subsequentPlayerOffset;
	}

	public void Init()
	{
		totalNumberOfPlayers = allPlayerSprites.Length;

		for (var i = 0; i < totalNumberOfPlayers; i++)
		{
			GameObject go = Instantiate(playerSlotTemplate, transform.position, Quaternion.identity);
			// The slot is parented without keeping its world position, then moved onto the
			// marker's current world position before the marker advances.
			go.transform.SetParent(templateSpawnLoc.transform.parent, false);
			go.transform.position = templateSpawnLoc.position;
			IncreaseUISpawnPos();
			 	
			PlayerSlot pSlot = go.GetComponent<PlayerSlot>();
			pSlot.playerSprite = allPlayerSprites[i];
			pSlotsList.Add(pSlot);
            pSlot.playerSlotImage.sprite = allPlayerSprites[i];
			
			RecordSpriteLocationData(i, totalNumberOfPlayers, go);
			
			// CheckForLockStatus appends each slot's state to lockStateList, so the list order
			// matches slot indexes.
			CheckForLockStatus(i, ref pSlot);
		}

		// The saved array is replaced by one entry per built slot: with 3 saved entries and 5
		// sprites, slots 3 and 4 come out locked and the array grows to 5.
		GameVariables.playerLockStatusArray = lockStateList.ToArray();

		Data.Save();

		
	}

	public void RecordSpriteLocationData(int index, int totalPlayerCount, GameObject templateObject)
	{
		if (index == 0)
		{
			lastSpriteRect = templateObject.GetComponent<RectTransform>();			
		}

		// Only the last slot's x is kept as endingPos; with a single player, index 0 satisfies
		// both checks.
		if (index == (totalPlayerCount - 1))
		{
			lastSpriteRect = templateObject.GetComponent<RectTransform>();
			endingPos = lastSpriteRect.localPosition.x;
		}
	}



	public PlayerSlot CheckForLockStatus(int index, ref PlayerSlot _pSlot)
	{
		// This only logs; the null case is handled by the branch below.
		if (GameVariables.playerLockStatusArray == null) {
			Debug.Log("Game Varibale null");
		}
		int lockStatus;

        // The saved entry is used when present, and indexes past the saved array are locked. With
        // no saved data, only index 0 is unlocked: for 4 players that gives 0, 1, 1, 1.
        if (GameVariables.playerLockStatusArray != null && GameVariables.playerLockStatusArray.Length != 0)
        {
            if (index < GameVariables.playerLockStatusArray.Length)
            {
                lockStatus = GameVariables.playerLockStatusArray[index];
            }

            else
            {
                lockStatus = 1;
            }
        }

        else if (index == 0)
        {
            lockStatus = 0;
        }


        else
        {
            lockStatus = 1;
        }

		// A saved value other than 0 or 1 leaves the slot unchanged and adds nothing to
		// lockStateList, so later entries end up one index lower.
		if (lockStatus == 0)
		{
			_pSlot.playerSlotLockImage.sprite = _pSlot.unlockSprite;
			
			_pSlot.playerSlotText.text = "点击选取";
			_pSlot.playerCostText.text = string.Empty;
			_pSlot.gemCostImage.sprite = null;
			_pSlot.gemCostImage.color = invisibleColor;
			_pSlot.playerLockState = 0;
			lockStateList.Add(_pSlot.playerLockState);
			
		} else if (lockStatus == 1)
		{
			
			_pSlot.playerSlotLockImage.sprite = _pSlot.lockSprite;
			_pSlot.playerSlotImage.color = lockedColor;
			// Cost is twice the slot index: slot 3 costs 6 gems.
			_pSlot.playerCost = index * 2;
			_pSlot.playerCostText.text = _pSlot.playerCost.ToString();
			
			_pSlot.playerSlotText.text = "点击购买";
			_pSlot.playerLockState = 1;
			lockStateList.Add(_pSlot.playerLockState);
		}

		// The selected character's sprite becomes playerSprite whether or not that slot is locked.
		if(index == GameVariables.selectedPlayer){
			playerSprite = _pSlot.playerSprite;
		}

		_pSlot.playerNumber = index;

		return _pSlot;
		
	}

	public void PlayerClickedUnlockButton(int playerSpriteNum)
	{
		

		// An unlocked slot is simply selected and saved; a locked one goes through the purchase
		// path below.
		if (pSlotsList[playerSpriteNum].playerLockState == 0)
		{
			playerSprite = pSlotsList[playerSpriteNum].playerSprite;
			GameVariables.selectedPlayer = playerSpriteNum;
            Data.Save();


		}
		else if (pSlotsList[playerSpriteNum].playerLockState == 1)
		{
			int lockCost = pSlotsList[playerSpriteNum].playerCost;
			
			// playerHighestGemScore acts as the spendable balance here: with 10 gems and a cost of
			// 6, the purchase goes ahead and leaves 4.
			if (GameVariables.playerHighestGemScore >= lockCost)
			{

				//deduct amoutn from users total overall gem count, reset the text, unlock file if it's unlocked				
				PurchasePlayer(lockCost, playerSpriteNum);
				pSlotsList[playerSpriteNum].playerSlotLockImage.sprite = pSlotsList[playerSpriteNum].unlockSprite;
				pSlotsList[playerSpriteNum].playerSlotImage.color = unlockedColor;
				
				pSlotsList[playerSpriteNum].playerCostText.text = string.Empty;
				pSlotsList[playerSpriteNum].gemCostImage.color = invisibleColor;
				pSlotsList[playerSpriteNum].gemCostImage.sprite = null;
				pSlotsList[playerSpriteNum].playerSlotText.text = "点击选择";
				pSlotsList[playerSpriteNum].playerLockState = 0;

                playerSprite = pSlotsList[playerSpriteNum].playerSprite;

				GameVariables.selectedPlayer = playerSpriteNum;
				// Init sized this array to match pSlotsList, so the index is in range. The save
				// that follows stores the unlock, which PurchasePlayer's earlier save did not
				// include.
				GameVariables.playerLockStatusArray[playerSpriteNum] =
					pSlotsList[playerSpriteNum].playerLockState;
				
				Data.Save();
				
			}
			else
			{				
				// INSUFFICIENT FUNDS HERE
				InsufficientFunds(lockCost);
			}
			
		}
	}

	public void PurchasePlayer(int cost, int playerInt)
	{
		// Saves the lowered gem balance and the new selection, then shows the purchase window by
		// making its CanvasGroup visible and clickable.
		GameVariables.playerHighestGemScore -= cost;
		GameVariables.selectedPlayer = playerInt;

		Data.Save();

		purchaseWindowCanvasGroup.interactable = true;
		purchaseWindowCanvasGroup.blocksRaycasts = true;
		purchaseWindowCanvasGroup.alpha = 1;
		purchaseWindowTitleText.text = "购买完成!";
		purchaseWindowMessageText.text = "购买物品，选择，并支付!";
		purchaseWindowAmtText.text = "-" + cost.ToString(); 
	}

	public void InsufficientFunds(int cost)
	{
		purchaseWindowCanvasGroup.interactable = true;
		purchaseWindowCanvasGroup.blocksRaycasts = true;
		purchaseWindowCanvasGroup.alpha = 1;
		purchaseWindowTitleText.text = "宝石余额不足!";
		purchaseWindowMessageText.text = "去努力赚取你的宝石，加油!";
		// Shows the shortfall: a cost of 6 with 4 gems displays "+2".
		purchaseWindowAmtText.text = "+" + (cost - GameVariables.playerHighestGemScore).ToString(); 
	}

	public void ClosePurchaseWindow()
	{
		// Hides the window and stops it catching clicks meant for the carousel.
		purchaseWindowCanvasGroup.interactable = false;
		purchaseWindowCanvasGroup.blocksRaycasts = false;
		purchaseWindowCanvasGroup.alpha = 0;
	}

	public void ScaleFirstPlayerAutomatically()
	{
		// localLastViewedPlayer starts at 0, which matches this first enlarged slot.
		pSlotsList[0].StartScale(new Vector3(1.5f,1.5f,1.5f));
	}

	public void ScaleViewedPlayer()
	{
		// Only acts when the viewed slot changes: the previous slot shrinks to 1 and the new one
		// grows to 1.5.
		if (localLastViewedPlayer != localCurrentViewedPlayer)
		{			
		pSlotsList[localLastViewedPlayer].StartScale(Vector3.one);
		localLastViewedPlayer = localCurrentViewedPlayer;
		pSlotsList[localLastViewedPlayer].StartScale(new Vector3(1.5f, 1.5f, 1.5f));
		}
	}
	void DetectPlayersInView()
	{
		// The ray starts at the caster and runs along this object's forward axis. Only trigger
		// colliders count, and the hit object or one of its children must carry a PlayerSlot.
		Ray playerRay = new Ray(rayCastSourceTrans.position, transform.forward);

		if (Physics.Raycast(playerRay, out playerHit))
		{
			if (playerHit.collider.isTrigger)
			{
				localCurrentViewedPlayer = playerHit.collider.gameObject.GetComponentInChildren<PlayerSlot>().playerNumber; 
				ScaleViewedPlayer();
			}
		}
	}

	void ChangeRaycasterPosBasedOnDirection()
	{
		// When the speed is zero the caster stays where it is.
		if (gameObjXPos > 0)
		{
			rayCastSourceTrans.localPosition = casterXPosLeftSide;
		}
		else if (gameObjXPos < 0)
		{
			rayCastSourceTrans.localPosition = casterXPosRightSide;
		}

	}

	void CheckForFingerOrMouseMovement()
	{
		// While the button is held, gameObjXPos is its value at press plus the pixels dragged:
		// pressing at x=100 with 0 and dragging to 160 gives 60.
		if (Input.GetMouseButtonDown(0))
		{
			pointerDown = true;
			startMousePosX = Input.mousePosition.x;
			previousGameObjXPos = gameObjXPos;
		}
		if (Input.GetMouseButton(0))
		{
			endMousePosX = Input.mousePosition.x;
			mouseDragAmt = endMousePosX - startMousePosX;
			gameObjXPos = previousGameObjXPos + mouseDragAmt;
		}
		if (Input.GetMouseButtonUp(0))
		{
			pointerDown = false;
			previousGameObjXPos = gameObjXPos;
		}

	}
	
	void ManageSpeedAndApplyMovement()
	{
		if (!pointerDown)
		{
			// After release, the speed moves toward zero each frame by
			// swipeAndMoveSpeedMultiplier*0.5+0.5 (2 for a multiplier of 3). It snaps to zero once
			// it is within 1.2. The step is per frame, not per second.
			if (gameObjXPos > 0)
			{
				gameObjXPos -= swipeAndMoveSpeedMultiplier * .5f + .5f;
				previousGameObjXPos = gameObjXPos;
			}
			else if (gameObjXPos < 0)
			{
				gameObjXPos += swipeAndMoveSpeedMultiplier * .5f + .5f;
				previousGameObjXPos = gameObjXPos;
			}
			if (Mathf.Abs(gameObjXPos) < 1.2f)
			{
				gameObjXPos = 0;
				previousGameObjXPos = gameObjXPos;
			}
		}

		// With speed 60, multiplier 3 and a 0.016 s frame, the parent moves about 2.9 units this
		// frame.
		templateSpawnLocParent.Translate(new Vector3(
			gameObjXPos * Time.deltaTime * swipeAndMoveSpeedMultiplier, 0, 0));
	}

	void ClampMovementRange()
	{
		// Keeps the parent between -endingPos and 0, and stops all motion when an edge is reached.
		if (templateSpawnLocParent.localPosition.x < -endingPos)
		{
			templateSpawnLocParent.localPosition = 
				new Vector3(-endingPos,
				templateSpawnLocParent.transform.localPosition.y, templateSpawnLocParent.transform.localPosition.z);
			gameObjXPos = 0;
			previousGameObjXPos = gameObjXPos;
		}
		else if(templateSpawnLocParent.localPosition.x > 0)
		{
			templateSpawnLocParent.localPosition =
				new Vector3(0 ,
				templateSpawnLocParent.transform.localPosition.y, templateSpawnLocParent.transform.localPosition.z);
			gameObjXPos = 0; 
			previousGameObjXPos = gameObjXPos;

		}
	}

	
	// Update is called once per frame
	void Update ()
	{
        
        // The order matters: finding the viewed slot, placing the caster, reading input, moving,
        // then clamping, so each clamp acts on that frame's movement.
        if (XUIManager.Instance != null && XUIManager.Instance.playerSelectPanelIsOpaque)
	    {
            DetectPlayersInView();
            ChangeRaycasterPosBasedOnDirection();
            CheckForFingerOrMouseMovement();
            ManageSpeedAndApplyMovement();
            ClampMovementRange();
        }
	}
}
