/*
 * Drives a 2D character that is built up from parts: the head alone, then a trunk, then hands and
 * feet, then a held item of kind 4 or 5. Each frame, Update passes moveDirection, which the
 * side-button callbacks set, into PlayerMove; PlayerMove sets the horizontal velocity, the walk
 * animator flags and which way the sprite faces. PlayerUse reads the shared PlayerCollision list
 * and attaches at most one part per press. Any change to the partsBody flags must be followed by
 * UpdateCollider, UpdateActiveGroundObj and InterfaceUpdateButton, which bring the active
 * collider, the single active ground check and the use button back in line with those flags.
 * CheckTutorial picks tutorial dialogs from currentLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Supplies currentLevel at start and receives ThrowItems and CloneInventary calls when parts
    /// are dropped or items are held.
    /// </summary>
    public GameObject gameController;
    public GameObject objPlayer;
    public GameObject part_body;
    public GameObject part_body_foot_1;
    public GameObject part_body_foot_2;
    public GameObject part_body_hand_1;
    public GameObject part_body_hand_2;
    /// <summary>
    /// Container for the held item; UpdateInventory destroys every child under it but keeps the
    /// container itself.
    /// </summary>
    public GameObject part_body_hand_2_item;
    /// <summary>
    /// Templates that UpdateInventory clones into the hand when an Item4 or Item5 is taken.
    /// </summary>
    public GameObject hand_items_4;
    public GameObject hand_items_5;

    /// <summary>
    /// Only one collider in this group is active at a time; UpdateCollider or SetColliderDefault
    /// chooses it from the parts the player has.
    /// </summary>
    public GameObject colliderHead;
    public GameObject colliderHeadBody;
    public GameObject colliderHeadBodyHand;
    public GameObject colliderHeadBodyFoot;
    public GameObject colliderHeadBodyHandFoot;
    /// <summary>
    /// Turned on when feet are attached; its CheckNotFitFoot component is given FootsNotFit as a
    /// callback.
    /// </summary>
    public GameObject colliderCheckNotFitFoot;

    public GameObject button_jump;
    public GameObject button_use;
    public GameObject button_side;

    /// <summary>
    /// Only one ground check is active at a time. IsGrounded must test the same object that
    /// UpdateActiveGroundObj turned on, so both if-chains have to keep the same priority order.
    /// </summary>
    public GameObject groundCheckHead;
    public GameObject groundCheckTrunk;
    public GameObject groundCheckHand;
    public GameObject groundCheckFoot;
    public GameObject groundCheckHandFoot;

    public Animator animatorPlayer;
    public Animator animatorPlayerHead;
    public Animator animatorPlayerHands;

    /// <summary>
    /// Copied from GameController in Start; it chooses the tutorial branch in CheckTutorial.
    /// </summary>
    public int currentLevel;
    /// <summary>
    /// Horizontal input: PlayerMove multiplies it by 6.5 and uses its sign to decide facing. It is
    /// reset to 0 on button release, on pause and whenever a part is removed.
    /// </summary>
    private float moveDirection;
    private bool isFaceRight = true;
    /// <summary>
    /// Jump cooldown flag. PlayerJump clears it and an Invoke restores it 0.1 s later.
    /// </summary>
    private bool isCanJump = true;
    /// <summary>
    /// True only while a side button is held, so PlayerSideNavigation changes direction only during
    /// a press.
    /// </summary>
    private bool isMoveSidePress;

    /// <summary>
    /// Set to 533 without feet and 800 with feet; PlayerJumpForce applies it as an upward force.
    /// </summary>
    private float jumpForceCurrent;

    /// <summary>
    /// Holds the Trunk, Hands and Foots flags and Item (0 for none, or 4 or 5). Colliders, ground
    /// checks, animators and the use button are all derived from it.
    /// </summary>
    private PresencePartsBody partsBody;
    /// <summary>
    /// PlayerJump sets it to false and PlayerJumpStartCheck sets it to true; while it is false,
    /// PlayerMove will not clear jump_state.
    /// </summary>
    private bool checkGroundOut; /// флаг для проверки приземления
    private PanelHint pnlHint;
    private PanelStars pnlStars;
    private DialogTutorial dlgTutorial;
    private ModelLevel modelLevel;

    void Start()
    {
        // These scene lookups must run before InterfaceUpdateButton, because CheckTutorial uses
        // dlgTutorial, pnlStars, pnlHint and modelLevel.
        pnlHint = GameObject.Find("int_panel_hint").GetComponent<PanelHint>();
        pnlStars = GameObject.Find("int_panel_stars").GetComponent<PanelStars>();
        dlgTutorial = GameObject.Find("dlg_tutorial").GetComponent<DialogTutorial>();
        modelLevel = GameObject.Find("model_level").GetComponent<ModelLevel>();

        // Must be read before InterfaceUpdateButton so that the right tutorial branch is taken on
        // the first refresh.
        currentLevel = this.gameController.GetComponent<GameController>().currentLevel;

        // Empties the shared collision list before CanTakeItem first reads it.
        PlayerCollision.ClearItemCollisionToList();
        // Starts as a bare head: base jump force, no parts, head ground check, and the use button
        // refreshed at the end.
        PripertyReset();
        SetColliderDefault();
        InterfaceUpdateButton();
    }

    void Update()
    {
        // Movement is reapplied every frame from the last direction set by the input callbacks.
        this.PlayerMove(moveDirection);
    }

    public void PlayerSideDown(float direction)
    {
        isMoveSidePress = true;
        // For example, -1 here gives a velocity of -6.5 in PlayerMove and turns the sprite to face
        // left.
        moveDirection = direction;
    }

    public void PlayerSideUp()
    {
        isMoveSidePress = false;
        moveDirection = 0f;
    }

    public void PlayerSideNavigation(float direction)
    {
        // Sliding across the buttons without a press in progress is ignored.
        if (isMoveSidePress)
        {
            moveDirection = direction;
        }
    }

    public void PlayerJump()
    {
        // A jump needs both the cooldown to have expired and the current ground check to report
        // contact.
        if (isCanJump == true && IsGrounded())
        {
            isCanJump = false;
            // Invoke calls the method by its string name, so renaming PlayerJumpStateOut would
            // stop the cooldown from ever ending.
            Invoke("PlayerJumpStateOut", 0.1f);
            // The jump animation runs only with feet. Setting checkGroundOut to false stops
            // PlayerMove from ending the animation straight away, because vertical velocity stays
            // at 0 until the added force is applied in the physics step.
            if (partsBody.Foots)
            {
                checkGroundOut = false;
                animatorPlayer.SetBool("jump_state", true);
            }
            PlayerJumpForce();

            // The sound source is found by name each time the player jumps.
            AudioSource source = GameObject.Find("aud_jump").GetComponent<AudioSource>();
            source.Play();
        }
    }

    /// <summary>
    /// Turns on the jump_state reset that PlayerMove performs once the body is no longer rising.
    /// </summary>
    public void PlayerJumpStartCheck()
    {
        checkGroundOut = true;
    }

    public void PlayerJumpStateOut()
    {
        isCanJump = true;
    }

    /// Сила прыжка
    private void PlayerJumpForce()
    {
        // Clearing the velocity first makes every jump use the same impulse, whatever the fall
        // speed; the horizontal part is restored by PlayerMove on the next frame.
        objPlayer.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        objPlayer.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, jumpForceCurrent));
    }

    public void PlayerUse()
    {
        /// Берем предмет из пачки коллизии
        List<ItemsCollision> itemsCollision = PlayerCollision.GetCollisionList();
        // isGetItemFoot additionally arms the check for feet that do not fit once the loop has
        // ended.
        bool isGetItem = false;
        bool isGetItemFoot = false;

        // Entries are checked in list order, and every branch ends with break, so one press
        // attaches at most one part.
        for (int n = 0; n < itemsCollision.Count; n++)
        {
            string itemName = itemsCollision[n].Name;
            string itemTag = itemsCollision[n].Tag;
            // The reference is taken before AddPartBody destroys the object; pnlHint.Done receives
            // this object.
            GameObject objCollision = GameObject.Find(itemName);

            // A trunk can only be taken when none is attached; hands and feet need a trunk; items
            // need hands and must differ from the one already held.
            if (itemTag == "Item1" && partsBody.Trunk == false)
            {
                PlayerCollision.RemoveItemCollisionToList(itemName);
                // Lifts the player by 0.3 units in local y before UpdateCollider switches on the
                // larger collider.
                objPlayer.transform.localPosition = new Vector3(objPlayer.transform.localPosition.x, objPlayer.transform.localPosition.y + 0.3f, objPlayer.transform.localPosition.z);
                AddPartBody(itemName, part_body);
                partsBody.Trunk = true;
                pnlHint.Done("HINT_GET_ITEM_1", null, objCollision);

                animatorPlayerHead.SetBool("player_head_static", false);
                isGetItem = true;
                break;
            }

            if (partsBody.Trunk && partsBody.Hands == false && itemTag == "Item2")
            {
                PlayerCollision.RemoveItemCollisionToList(itemName);
                AddPartBody(itemName, part_body_hand_1);
                AddPartBody(itemName, part_body_hand_2);
                partsBody.Hands = true;
                pnlHint.Done("HINT_GET_ITEM_2", null, objCollision);
                isGetItem = true;
                break;
            }

            if (partsBody.Trunk && partsBody.Foots == false && itemTag == "Item3")
            {
                PlayerCollision.RemoveItemCollisionToList(itemName);
                objPlayer.transform.localPosition = new Vector3(objPlayer.transform.localPosition.x, objPlayer.transform.localPosition.y + 0.3f, objPlayer.transform.localPosition.z);
                AddPartBody(itemName, part_body_foot_1);
                AddPartBody(itemName, part_body_foot_2);
                // 800 instead of the base 533, so a jump with feet uses about 1.5 times the force.
                jumpForceCurrent = 800f;
                partsBody.Foots = true;
                pnlHint.Done("HINT_GET_ITEM_3", null, objCollision);

                // With feet, PlayerMove drives the "walk" flag rather than "walk_body", so the
                // trunk-only walk flag is cleared here.
                animatorPlayer.SetBool("walk_body", false);
                isGetItemFoot = true;
                isGetItem = true;
                break;
            }

            if (partsBody.Hands && partsBody.Item != 4 && itemTag == "Item4")
            {
                PlayerCollision.RemoveItemCollisionToList(itemName);
                AddPartBody(itemName, part_body_hand_2_item);
                // UpdateInventory runs while partsBody.Item still holds its old value, so
                // CloneInventary receives 0 on a first pickup, or 5 when 5 is swapped for 4.
                UpdateInventory(hand_items_4);

                animatorPlayer.SetBool("walk", false);
                animatorPlayerHands.SetBool("walk_not_item", false);
                pnlHint.Done("HINT_GET_ITEM_4", null, objCollision);

                partsBody.Item = 4;
                isGetItem = true;
                break;
            }

            if (partsBody.Hands && partsBody.Item != 5 && itemTag == "Item5")
            {
                PlayerCollision.RemoveItemCollisionToList(itemName);
                AddPartBody(itemName, part_body_hand_2_item);
                UpdateInventory(hand_items_5);

                animatorPlayer.SetBool("walk", false);
                animatorPlayerHands.SetBool("walk_not_item", false);
                pnlHint.Done("HINT_GET_ITEM_5", null, objCollision);

                partsBody.Item = 5;
                isGetItem = true;
                break;
            }
        }

        // Re-syncs collider, ground check, sound and button once, after a part has been attached.
        if (isGetItem)
        {
            PlayerCollision.ClearDispersalCounter(); /// после получения итема, сбрасываем счётчик выбивания предметов
            UpdateCollider();
            UpdateActiveGroundObj();

            AudioSource source = GameObject.Find("aud_get_item").GetComponent<AudioSource>();
            source.Play();

            if (isGetItemFoot)
            {
                // Only the feet pickup arms this check; when it fires, FootsNotFit runs.
                colliderCheckNotFitFoot.SetActive(true);
                colliderCheckNotFitFoot.GetComponent<CheckNotFitFoot>().SetFunc(FootsNotFit);
            }

            /// Обнавление Inteface button
            InterfaceUpdateButton();
        }
        else
        {
            // When nothing could be picked up, the press uses the held item by playing its
            // animation; with Item 0 the press does nothing.
            if (partsBody.Item == 4)
            {
                animatorPlayerHands.SetBool("use_item_4", true);
            }
            if (partsBody.Item == 5)
            {
                animatorPlayerHands.SetBool("use_item_5", true);
            }
        }
    }

    private void FootsNotFit()
    {
        // ThrowItems runs first; then the default argument -1 removes the outermost part, which is
        // the feet whenever they are attached.
        gameController.GetComponent<GameController>().ThrowItems(true);
        PripertyOnePartRemove();
        InterfaceUpdateButton();
    }

    private bool CanTakeItem()
    {
        bool canTakeItem = false;
        List<ItemsCollision> itemsCollision = PlayerCollision.GetCollisionList();

        for (int n = 0; n < itemsCollision.Count; n++)
        {
            string itemTag = itemsCollision[n].Tag;

            // Because && binds more tightly than ||, each line is a complete alternative. Here
            // Item4 or Item5 only counts while nothing is held.
            if (itemTag == "Item1" && partsBody.Trunk == false ||
                partsBody.Trunk && partsBody.Hands == false && itemTag == "Item2" ||
                partsBody.Trunk && partsBody.Foots == false && itemTag == "Item3" ||
                partsBody.Hands && partsBody.Item == 0 && (itemTag == "Item4" || itemTag == "Item5"))
            {
                canTakeItem = true;
                break;
            }
        }

        return canTakeItem;
    }

    private void PlayerMove(float direction)
    {
        // When the body animator is inactive in the hierarchy, no velocity, animation or flip is
        // applied.
        if (animatorPlayer.gameObject.activeInHierarchy)
        {
            // Only x is overwritten; for example, a direction of 1 gives 6.5 units per second, and
            // y is kept so that gravity and jumps carry on.
            objPlayer.GetComponent<Rigidbody2D>().velocity = new Vector2(direction * 6.5f, objPlayer.GetComponent<Rigidbody2D>().velocity.y);

            bool isMoveWalk = false;
            // Walking animation needs both ground contact and nonzero input.
            if (IsGrounded() && Mathf.Abs(direction) > 0)
            {
                isMoveWalk = true;
            }

            if (partsBody.Foots)
            {
                if (checkGroundOut)
                {
                    // jump_state is cleared at the top of the jump, as soon as y velocity reaches
                    // 0 or goes negative, and not at touchdown.
                    if (objPlayer.GetComponent<Rigidbody2D>().velocity.y <= 0)
                    {
                        animatorPlayer.SetBool("jump_state", false);
                    }
                }
                animatorPlayer.SetBool("walk", isMoveWalk);
            }
            else if (partsBody.Trunk)
            {
                animatorPlayer.SetBool("walk_body", isMoveWalk);
            }

            // Hand swing only plays while the hands hold nothing.
            if (partsBody.Hands && partsBody.Item == 0 && animatorPlayerHands.gameObject.activeInHierarchy)
            {
                animatorPlayerHands.SetBool("walk_not_item", isMoveWalk);
            }

            /// отражение спрайта по направлению движения
            if (isFaceRight && direction < 0)
            {
                // A direction of 0 leaves the facing unchanged.
                Flip();
            }
            else if (!isFaceRight && direction > 0)
            {
                Flip();
            }
        }
    }

    void Flip()
    {
        // меняем направление движения персонажа
        isFaceRight = !isFaceRight;

        // отражаем персонажа
        Vector3 theScale = objPlayer.transform.localScale;
        // Negating the x scale mirrors every child as well, including the attached parts and the
        // held item.
        theScale.x *= -1;
        objPlayer.transform.localScale = theScale;
    }

    /// <summary>
    /// Обновляем объекты - точки проверки объекта под нами
    /// </summary>
    public void UpdateActiveGroundObj()
    {
        groundCheckHead.SetActive(false);
        groundCheckTrunk.SetActive(false);
        groundCheckHand.SetActive(false);
        groundCheckFoot.SetActive(false);
        groundCheckHandFoot.SetActive(false);

        // Contact lists are cleared so that a check switched on later does not report contacts
        // left over from an earlier body shape.
        groundCheckHead.GetComponent<CheckGround>().ClearList();
        groundCheckTrunk.GetComponent<CheckGround>().ClearList();
        groundCheckHand.GetComponent<CheckGround>().ClearList();
        groundCheckFoot.GetComponent<CheckGround>().ClearList();
        groundCheckHandFoot.GetComponent<CheckGround>().ClearList();

        // Priority order: hands and feet together, then feet, then hands, then trunk, then head
        // alone.
        if (partsBody.Foots && partsBody.Hands)
        {
            groundCheckHandFoot.SetActive(true);
        }
        else if (partsBody.Foots)
        {
            groundCheckFoot.SetActive(true);
        }
        else if (partsBody.Hands)
        {
            groundCheckHand.SetActive(true);
        }
        else if (partsBody.Trunk)
        {
            groundCheckTrunk.SetActive(true);
        }
        else
        {
            groundCheckHead.SetActive(true);
        }
    }

    private bool IsGrounded()
    {
        // Same priority order as UpdateActiveGroundObj, so the ground check that is read is always
        // the one that is active.
        if (partsBody.Foots && partsBody.Hands)
        {
            return groundCheckHandFoot.GetComponent<CheckGround>().IsGrounded();
        }
        else if (partsBody.Foots)
        {
            return groundCheckFoot.GetComponent<CheckGround>().IsGrounded();
        }
        else if (partsBody.Hands)
        {
            return groundCheckHand.GetComponent<CheckGround>().IsGrounded();
        }
        else if (partsBody.Trunk)
        {
            return groundCheckTrunk.GetComponent<CheckGround>().IsGrounded();
        }
        else
        {
            return groundCheckHead.GetComponent<CheckGround>().IsGrounded();
        }
    }

    /// Аддоптивность тела
    private void AddPartBody(string item_name, GameObject part_body)
    {
        /// Если по имени находим объект - уничтожаем его
        part_body.SetActive(true);
        // The world item is looked up by name; when nothing matches, the part is still shown and
        // nothing is destroyed.
        GameObject objCollisionItem = GameObject.Find(item_name);

        if (objCollisionItem)
        {
            DestroyObject(objCollisionItem);
        }
    }

    private void RemovePartBody(GameObject part_body)
    {
        part_body.SetActive(false);
    }

    public void PripertyReset()
    {
        // Flags are cleared before UpdateActiveGroundObj so that the head check is the one chosen.
        jumpForceCurrent = 533f;
        this.partsBody.Trunk = false;
        this.partsBody.Hands = false;
        this.partsBody.Foots = false;
        this.partsBody.Item = 0;

        UpdateActiveGroundObj();
        // With null, UpdateInventory only clears the hand children and returns before calling
        // CloneInventary.
        UpdateInventory(null);
        RemovePartBody(part_body);
        RemovePartBody(part_body_hand_1);
        RemovePartBody(part_body_hand_2);
        RemovePartBody(part_body_foot_1);
        RemovePartBody(part_body_foot_2);
        RemovePartBody(part_body_hand_2_item);

        animatorPlayer.SetBool("walk", false);
        animatorPlayer.SetBool("walk_body", false);

        // The hand animator flags are changed only when that animator is active and enabled.
        if (animatorPlayerHands.isActiveAndEnabled)
        {
            animatorPlayerHands.SetBool("walk_not_item", false);
            animatorPlayerHands.SetBool("use_item_4", false);
            animatorPlayerHands.SetBool("use_item_5", false);
        }
        animatorPlayerHead.SetBool("player_head_static", true);

        // Produces the same colliders as UpdateCollider gives with no trunk: the head alone.
        SetColliderDefault();
    }

    /// <summary>
    /// With -1, feet are removed if present; otherwise, with a trunk, the trunk, hands and item are
    /// all removed in one call. For example, a full body loses only its feet on the first call and
    /// everything else on the second. Values 1 to 5 pick a part; 2, 4 and 5 take effect only while
    /// a trunk is attached.
    /// </summary>
    public void PripertyOnePartRemove(int number_part = -1)
    {
        // Part 3 removes the feet even when the Foots flag is already false.
        if ((partsBody.Foots && number_part == -1) || number_part == 3)
        {
            animatorPlayer.SetBool("walk", false);
            partsBody.Foots = false;
            jumpForceCurrent = 533f;
            RemovePartBody(part_body_foot_1);
            RemovePartBody(part_body_foot_2);
        }
        else if (partsBody.Trunk)
        {
            if (number_part == -1 || number_part == 1)
            {
                animatorPlayer.SetBool("walk_body", false);
                animatorPlayerHead.SetBool("player_head_static", true);
                /// если номер детали брать с рюкзака, то тогда вывалить все, кроме туловища
                if (number_part == 1)
                {
                    if (partsBody.Hands)
                    {
                        gameController.GetComponent<GameController>().CloneInventary(2);
                        partsBody.Hands = false;
                        RemovePartBody(part_body_hand_1);
                        RemovePartBody(part_body_hand_2);
                    }
                    if (partsBody.Foots)
                    {
                        gameController.GetComponent<GameController>().CloneInventary(3);
                        partsBody.Foots = false;
                        RemovePartBody(part_body_foot_1);
                        RemovePartBody(part_body_foot_2);
                        jumpForceCurrent = 533f;
                    }
                    if (partsBody.Item != 0)
                    {
                        gameController.GetComponent<GameController>().CloneInventary(partsBody.Item);
                        partsBody.Item = 0;
                    }
                }

                partsBody.Trunk = false;
                UpdateInventory(null);
                RemovePartBody(part_body);
            }
            // After part 1 has run, Hands is false, so this block is skipped; with -1, hands go
            // together with the trunk.
            if ((partsBody.Hands && number_part == -1) || number_part == 2)
            {
                if (number_part == 2 && partsBody.Item != 0)
                {
                    /// если номер детали брать с рюкзака, то тогда вывалить все, кроме рук
                    gameController.GetComponent<GameController>().CloneInventary(partsBody.Item);
                    partsBody.Item = 0;
                }

                partsBody.Hands = false;
                RemovePartBody(part_body_hand_1);
                RemovePartBody(part_body_hand_2);

                if (animatorPlayerHands.isActiveAndEnabled)
                {
                    animatorPlayerHands.SetBool("walk_not_item", false);
                    animatorPlayerHands.SetBool("use_item_4", false);
                    animatorPlayerHands.SetBool("use_item_5", false);
                }
            }
            // With part 2, the held item was already cleared above, so this block runs only for
            // -1, 4 or 5.
            if ((partsBody.Item != 0 && number_part == -1) || number_part == 4 || number_part == 5)
            {
                /// только если рюкзак брали - тогда вывалится итем. Просто, если падаем на итем, то не вывалится
                partsBody.Item = 0;
                RemovePartBody(part_body_hand_2_item);
            }
        }

        // Colliders and ground check are rebuilt from the updated flags; then motion stops, and
        // the player has to press again to move.
        UpdateActiveGroundObj();
        UpdateCollider();

        moveDirection = 0f;
        objPlayer.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
    }

    public void UpdateInventory(GameObject hand_items)
    {
        /// Очищаем инвентарь
        Transform[] childrens = part_body_hand_2_item.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in childrens)
        {
            if (child.gameObject.name != part_body_hand_2_item.name)
            {
                Destroy(child.gameObject);
            }
        }

        if (hand_items == null)
        {
            return;
        }

        /// создаем копию предмета на руке
        GameObject handItem = Instantiate(hand_items);
        handItem.transform.parent = part_body_hand_2_item.transform;
        handItem.transform.localPosition = hand_items.transform.localPosition;
        handItem.transform.localRotation = hand_items.transform.localRotation;
        handItem.transform.localScale = hand_items.transform.localScale;
        handItem.name = hand_items.name;

        /// создание копии инвенторя в предмете рюкзака
        gameController.GetComponent<GameController>().CloneInventary(partsBody.Item);
    }

    public PresencePartsBody GetAllowed()
    {
        // Lets other scripts read the current part flags.
        return this.partsBody;
    }

    /// Обновляет интерфейс кнопки. 
    /// canTakeItem - если можем взять предмет - кнопка активируется
    public void InterfaceUpdateButton()
    {
        // Use is enabled when a part can be taken or an item is held; in the second case a press
        // plays the use animation.
        bool canTakeItem = CanTakeItem() || partsBody.Item != 0;
        button_use.GetComponent<Button>().interactable = canTakeItem;

        /// Проверка обучения
        CheckTutorial(canTakeItem);
    }

    /// <summary>
    /// Runs on every button refresh (at start and after each pickup or drop), so a dialog for the
    /// current level may be requested several times.
    /// </summary>
    private void CheckTutorial(bool button_use_active)
    {
        if (currentLevel == 1)
        {
            RectTransform rtButtonSide = button_side.GetComponent<RectTransform>();
            dlgTutorial.Show("arrows",
                             new Vector2(0f, 100f),
                             new Vector2(600f, 255f),
                             new Vector2(rtButtonSide.position.x, rtButtonSide.position.y),
                             new Vector2(rtButtonSide.sizeDelta.x, rtButtonSide.sizeDelta.y),
                             null
            );

            // Level 1 allows only sideways movement; level 2 also shows jump.
            button_use.SetActive(false);
            button_jump.SetActive(false);
        }
        else if (currentLevel == 2)
        {
            // The button is found again by name; GameObject.Find returns only active objects.
            RectTransform rtButtonJump = GameObject.Find(button_jump.name).GetComponent<RectTransform>();
            dlgTutorial.Show("jump", 
                            new Vector2(0f, 100f),
                            new Vector2(600f, 255f),
                            new Vector2(rtButtonJump.position.x, rtButtonJump.position.y),
                            new Vector2(rtButtonJump.sizeDelta.x, rtButtonJump.sizeDelta.y),
                            null
            );

            button_use.SetActive(false);
        }
        else if (currentLevel == 3 && button_use_active && !partsBody.Trunk)
        {
            RectTransform rtButtonUse = GameObject.Find(button_use.name).GetComponent<RectTransform>();
            dlgTutorial.SetActiveFullScreenClk(false);
            dlgTutorial.GetFrameButton().onClick.AddListener(
                delegate() {
                    this.PlayerUse(); 
                    dlgTutorial.Hide();
                }
            );

            dlgTutorial.Show("body",
                            new Vector2(0f, 210f),
                            new Vector2(650f, 200f),
                            new Vector2(rtButtonUse.position.x, rtButtonUse.position.y),
                            new Vector2(rtButtonUse.sizeDelta.x, rtButtonUse.sizeDelta.y),
                            null
            );
        }
        else if (currentLevel == 4)
        {
            bool isHandsVisible = this.colliderHead.GetComponent<PlayerCollision>().FindItemCollisionByLayer("Item2");
            if (isHandsVisible)
            {
                dlgTutorial.Show("hand");
            }
        }
        else if (currentLevel == 5)
        {
            // Feet can be seen by either the head collider or the head-and-body collider, because
            // at level 5 the trunk may already be attached.
            bool isHandsFootVisible = this.colliderHead.GetComponent<PlayerCollision>().FindItemCollisionByLayer("Item3") || this.colliderHeadBody.GetComponent<PlayerCollision>().FindItemCollisionByLayer("Item3");
            if (isHandsFootVisible)
            {
                dlgTutorial.Show("foot");
            }
        }
        else if (currentLevel == 6)
        {
            bool isItemVisible = this.colliderHead.GetComponent<PlayerCollision>().FindItemCollisionByLayer("Item4");
            if (isItemVisible)
            {
                dlgTutorial.Show("any_item");
            }

            // Once Item 4 is held, the dig dialog follows.
            if(partsBody.Item == 4)
            {
                dlgTutorial.Show("dig");
            }
        }
        else if (currentLevel == 7)
        {
            // Shown until the stored flag becomes true; TutorialForRetry is passed so the
            // retry-button dialog comes next.
            bool isHintDone = modelLevel.GetValue("player_info", "hint_free_done", false);
            if (isHintDone == false)
            {
                /// Задаем площадь для запуска диалога (трансформ рук и ног)
                RectTransform rtHint = pnlHint.GetComponent<RectTransform>();
                dlgTutorial.Show("hint_free",
                                new Vector2(0f, 0f),
                                new Vector2(600f, 255f),
                                new Vector2(rtHint.position.x, rtHint.position.y),
                                new Vector2(rtHint.sizeDelta.x, rtHint.sizeDelta.y),
                                TutorialForRetry
                );
            }
        }

        /// Диалог об активации рейтинга, после прохождения уровня
        if (currentLevel > pnlStars.GetLevelActive())
        {
            // The stars dialog appears only on a level above the active stars level and only after
            // its first play; if it actually opens, the star timer stops.
            bool isBeginRewardsStars = modelLevel.GetValue("level" + currentLevel, "first_play", true);
            if (isBeginRewardsStars == false)
            {
                RectTransform rtButtonScore = pnlStars.GetComponent<RectTransform>();
                bool isScreenShow = dlgTutorial.Show("panel_stars",
                                new Vector2(0f, 0f),
                                new Vector2(600f, 255f),
                                new Vector2(rtButtonScore.position.x, rtButtonScore.position.y),
                                new Vector2(rtButtonScore.sizeDelta.x, rtButtonScore.sizeDelta.y),
                                null
                );

                if (isScreenShow)
                {
                    pnlStars.SetTimerActive(false);
                }
            }
        }
    }

    private void TutorialForRetry()
    {
        // Points the dialog at the retry button, which is found by name.
        RectTransform rtButtonRetry = GameObject.Find("obj_canvas_button_retry").GetComponent<RectTransform>();
        dlgTutorial.Show("button_retry",
                        new Vector2(0f, 0f),
                        new Vector2(600f, 255f),
                        new Vector2(rtButtonRetry.position.x, rtButtonRetry.position.y),
                        new Vector2(rtButtonRetry.sizeDelta.x, rtButtonRetry.sizeDelta.y),
                        null
        );
    }

    public void SetColliderDefault()
    {
        // Only the head collider stays on; used at start and on reset, when no parts are attached.
        colliderHead.SetActive(true);
        colliderHeadBody.SetActive(false);
        colliderHeadBodyHand.SetActive(false);
        colliderHeadBodyFoot.SetActive(false);
        colliderHeadBodyHandFoot.SetActive(false);
    }

    private void UpdateCollider()
    {
        colliderHead.SetActive(false);
        colliderHeadBody.SetActive(false);
        colliderHeadBodyHand.SetActive(false);
        colliderHeadBodyFoot.SetActive(false);
        colliderHeadBodyHandFoot.SetActive(false);

        // Every larger collider needs a trunk; hands and feet only select which variant is used.
        if (partsBody.Trunk)
        {
            if (partsBody.Hands && partsBody.Foots)
            {
                colliderHeadBodyHandFoot.SetActive(true);
            }
            else if (partsBody.Hands)
            {
                colliderHeadBodyHand.SetActive(true);
            }
            else if (partsBody.Foots)
            {
                colliderHeadBodyFoot.SetActive(true);
            }
            else
            {
                colliderHeadBody.SetActive(true);
            }
        }
        else
        {
            colliderHead.SetActive(true);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // Releases the side input on pause so the character does not keep walking after the
            // app resumes.
            PlayerSideUp();
        }
    }
}
