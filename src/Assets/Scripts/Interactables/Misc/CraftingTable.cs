/*
 * Keeps a crafting table's state: whether it is repaired and which of the static GlobalRecipes it
 * has learned. Two ItemsScript events drive it. Repairing swaps the broken notice for the recipe
 * list, and a used recipe item is matched by item types to a global recipe, which is learned once
 * and given a button. Pressing that button crafts only when the player inventory holds every
 * ingredient. Save data stores the repaired flag and the learned recipes by name, and loading
 * relearns them through the same LearnRecipe path.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// On the crafting table in the player's cave, a Table (PressETo; UiObject: the crafting ui). Until the repair hammer is used
// the ui shows BrokenInfo; then RecipesHolder lists the learned recipes, one RecipeUiPf each (a Button; child 0 a TextMeshProUGUI).
public class CraftingTable : Table, ILoadSave
{
    //every recipe of the game: its name, then the ingredients and last the crafted item
    public static List<Tuple<string, List<Item>>> GlobalRecipes = new List<Tuple<string, List<Item>>>
    {
        NewRecipe("Cooked meat", Item.Itemtype.Rawmeat, Item.Itemtype.Wood, Item.Itemtype.Cookedmeat),
        NewRecipe("Health potion", Item.Itemtype.Emptybottle, Item.Itemtype.RedHerb, Item.Itemtype.Healthpot),
        NewRecipe("Damage potion", Item.Itemtype.Emptybottle, Item.Itemtype.BlueHerb, Item.Itemtype.DamagePotion),
        NewRecipe("Shield potion", Item.Itemtype.Emptybottle, Item.Itemtype.BlueHerb, Item.Itemtype.YellowHerb, Item.Itemtype.ShieldPotion),
        NewRecipe("Potion of change", Item.Itemtype.Emptybottle, Item.Itemtype.YellowHerb, Item.Itemtype.PotionOfChanging),
        NewRecipe("Thorn potion", Item.Itemtype.Emptybottle, Item.Itemtype.OrangeHerb, Item.Itemtype.ThornPotion),
        NewRecipe("Lifesteal potion", Item.Itemtype.Emptybottle, Item.Itemtype.RedHerb, Item.Itemtype.Bone, Item.Itemtype.LifeStealPotion),
        NewRecipe("Movement potion", Item.Itemtype.Emptybottle, Item.Itemtype.OrangeHerb, Item.Itemtype.Wood, Item.Itemtype.MovementPotion),
    };

    [SerializeField] private Transform BrokenInfo;
    [SerializeField] private Transform RecipesHolder;
    [SerializeField] private Transform RecipeUiPf;

    private bool isRepaired;
    private List<Tuple<string, List<Item>>> recipes = new List<Tuple<string, List<Item>>>();
    private PlayerInventory playerInventory;

    /// <summary>
    /// Each Item carries only its itemType, and the last type passed becomes the product.
    /// </summary>
    private static Tuple<string, List<Item>> NewRecipe(string name, params Item.Itemtype[] itemTypes)
    {
        List<Item> items = new List<Item>();
        foreach (Item.Itemtype itemType in itemTypes)
        {
            items.Add(new Item { itemType = itemType });
        }
        return new Tuple<string, List<Item>>(name, items);
    }

    private void Awake()
    {
        ItemsScript.recipedAdd += AddRecipe;
        ItemsScript.repairCraftingTable += Repair;
        // Shows the broken state at start, since isRepaired stays false until Repair runs from the
        // event or from LoadData.
        ShowRepaired();
    }

    private void Start()
    {
        // This lookup is in Start, not Awake, because GameManager.instance is set in the
        // GameManager's own Awake, and Unity runs every Awake in the scene before any Start.
        playerInventory = GameManager.instance.Player.GetComponent<PlayerInventory>();
    }

    private void OnDestroy()
    {
        // The events are static, so without unsubscribing they would keep calling this destroyed
        // table.
        ItemsScript.recipedAdd -= AddRecipe;
        ItemsScript.repairCraftingTable -= Repair;
    }

    //the recipes this table has not learned yet
    public List<Tuple<string, List<Item>>> GetRecipesNotUsed()
    {
        // Contains finds matches here because recipes only ever holds tuples taken from
        // GlobalRecipes itself.
        return GlobalRecipes.FindAll(recipe => !recipes.Contains(recipe));
    }

    private void Repair()
    {
        isRepaired = true;
        ShowRepaired();
    }

    private void ShowRepaired()
    {
        BrokenInfo.gameObject.SetActive(!isRepaired);
        RecipesHolder.gameObject.SetActive(isRepaired);
    }

    //a used recipe item: the table learns it (recipes are told apart by their items)
    private void AddRecipe(List<Item> recipe)
    {
        Tuple<string, List<Item>> globalRecipe = GlobalRecipes.Find(known => SameItems(known.Item2, recipe));
        // Unknown item lists and recipes already learned are ignored, so no recipe gets a second
        // button.
        if (globalRecipe == null || recipes.Contains(globalRecipe)) return;
        LearnRecipe(globalRecipe);
    }

    private static bool SameItems(List<Item> first, List<Item> second)
    {
        // Order counts: the same types in a different order do not match.
        if (first.Count != second.Count) return false;
        for (int i = 0; i < first.Count; i++)
        {
            if (first[i].itemType != second[i].itemType) return false;
        }
        return true;
    }

    private void LearnRecipe(Tuple<string, List<Item>> recipe)
    {
        recipes.Add(recipe);

        List<Item> items = recipe.Item2;
        string description = recipe.Item1 + "\n";
        // Joins the ingredients with " + " but adds none after the last. For the shield potion's
        // three ingredients the separator follows i = 0 and i = 1 only.
        for (int i = 0; i < items.Count - 1; i++)
        {
            description += items[i].GetName() + (i == items.Count - 2 ? "" : " + ");
        }
        description += " = " + items[items.Count - 1].GetName();

        Transform recipeUi = Instantiate(RecipeUiPf, RecipesHolder);
        recipeUi.GetChild(0).GetComponent<TextMeshProUGUI>().text = description;
        // The lambda captures this recipe, so each button crafts its own recipe.
        recipeUi.GetComponent<Button>().onClick.AddListener(() => Craft(recipe));
    }

    //takes the ingredients out of the inventory and puts the crafted item in
    private void Craft(Tuple<string, List<Item>> recipe)
    {
        List<Item> items = recipe.Item2;
        List<int> ingredientSlots = new List<int>();
        for (int i = 0; i < items.Count - 1; i++)
        {
            int slot = playerInventory.containsItem(items[i], ingredientSlots);
            if (slot == -1)
            {
                TextFeedback.Instance.InitFeedback(0, "Missing " + items[i].GetName() + "!", gameObject, false, false, Color.red);
                return;
            }
            ingredientSlots.Add(slot);
        }

        // Nothing is removed until every ingredient has been found, so a missing one leaves the
        // inventory as it was.
        foreach (int slot in ingredientSlots)
        {
            playerInventory.RemoveItemAtSlot(slot, false);
        }
        Item crafted = new Item();
        // A new Item is set up from the product's type, so the recipe's shared template item never
        // goes into the inventory.
        crafted.SetItem(items[items.Count - 1].itemType);
        playerInventory.AddItem(crafted);
    }

    public void LoadData(DataToLoadSave data)
    {
        if (data.craftingTableRepaired) Repair();
        foreach (string recipeName in data.craftingTableRecipes)
        {
            // Recipes are matched by name here but by item types in AddRecipe. A saved name no
            // longer in GlobalRecipes is skipped.
            Tuple<string, List<Item>> recipe = GlobalRecipes.Find(known => known.Item1 == recipeName);
            if (recipe != null && !recipes.Contains(recipe)) LearnRecipe(recipe);
        }
    }

    public void SaveData(ref DataToLoadSave data)
    {
        data.craftingTableRepaired = isRepaired;
        data.craftingTableRecipes = recipes.ConvertAll(recipe => recipe.Item1);
    }
}
