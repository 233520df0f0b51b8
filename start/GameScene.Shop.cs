using UnityEngine;

// The workshop: ShopManager's products, the shop screen with its product modules and the video-for-coins button; and
// the character select screen, one module a character.
public static partial class GameScene
{
	// Each product names an int field of the profile (its name key is "shop_" + the field); a level-up product also
	// has the field's "_Max" and a price a level.
	static void ShopData(ShopManager m)
	{
		m.purchaseSound = "Purchase";
		m.products = Arr(
			Product("wingsuit", ShopProduct.Type.NonConsumable, 1000),
			Product("llamaHorn", ShopProduct.Type.NonConsumable, 5000),
			Product("magnetTimerLevel", ShopProduct.Type.LevelUp, 0),
			Product("coinDoubler", ShopProduct.Type.NonConsumable, 0));
		m.products[2].priceLevels = Arr(250, 500, 1000, 1500, 2000, 3000);
		m.products[3].storeType = ShopProduct.StoreType.InAppPurchase;
	}

	static ShopProduct Product(string field, ShopProduct.Type type, int price)
	{
		return new ShopProduct { id = field, statVariableName = field, name = "shop_" + field, nameArticle = "shop_" + field, type = type, price = price };
	}

	static void BuildShop(GameObject s)
	{
		Screens(s, GameState.Store, GameState.StoreEnd);
		var coins = StatLabel(s.transform, StatValue.Type.Coins, "hud_coins");
		coins.stat.scope = StatValue.Scope.AllTime;
		coins.updateInterval = 0;
		// The pad moves between the video button, above the products' clipped list, and the products made at run time by
		// their key navigation.
		var video = Button("WatchVideoButton", s.transform, "video_dialog_user_title");
		video.transform.localPosition = new Vector3(0, 300, 0);
		Add<WatchVideoForCoinsButton>(video);
		Add<UIKeyNavigation>(video);
		var view = Make<UIScrollView>("Products", s.transform, v => v.movement = UIScrollView.Movement.Vertical);
		var grid = Make<UIGrid>("Grid", view.transform, g => g.arrangement = UIGrid.Arrangement.Vertical);
		Add<UIPanel>(view.gameObject, p => { p.clipping = UIDrawCall.Clipping.SoftClip; p.baseClipRegion = new Vector4(0, -60, 1280, 600); });
		Add<GuiShop>(s, g =>
		{
			g.productModulePrefab = Prefab("Product", ShopModule);
			g.productGrid = new UIElement { obj = grid.gameObject, trans = grid.transform };
			g.productScrollView = view;
			g.grid = grid;
		});
	}

	// A product module is its own button (named "<index> <id>" by the shop); its labels show name, price and action.
	static void ShopModule(GameObject g)
	{
		Add<BoxCollider>(g);
		Add<UIKeyNavigation>(g);
		var m = Add<GuiShopModule>(g, s =>
		{
			s.thisObj = g;
			s.thisTrans = g.transform;
			s.button = Add<UIButton>(g, b => b.onClick.Add(Call(s, "Purchase")));
			s.levelSegmentPrefab = Prefab("Level Segment", p => Add<UISprite>(p));
			s.title = Make<UILabel>("Title", g.transform);
			s.labelLowFunds = Label("Low Funds", g.transform, "purchase_no_funds_title").gameObject;
		});
		m.equipButton = null; // nothing reads it: no child for it
		WireFields(m, g.transform);
	}

	static void BuildCharacterSelect(GameObject s)
	{
		Screens(s, GameState.CharacterSelect, GameState.CharacterSelectEnd);
		var view = Make<UIScrollView>("Characters", s.transform, v => v.movement = UIScrollView.Movement.Horizontal);
		Add<UIPanel>(view.gameObject);
		var modules = new CharacterSelectModule[characterNames.Length];
		for (int i = 0; i < modules.Length; i++)
		{
			string name = characterNames[i];
			modules[i] = Make<CharacterSelectModule>(name + " Module", view.transform, c =>
			{
				c.character = (Character.Type)i;
				c.characterSprite = Make<UISprite>("Sprite", c.transform);
				c.nameLabel = Make<UILabel>("Name", c.transform);
				var select = Button(name + "Button", c.transform, null);
				c.selectButton = select.GetComponent<UIButton>();
				c.changeCharacterScript = Add<ChangeCharacter>(select, b => b.button = c.selectButton);
				c.infoButton = Button(name + "Info", c.transform, null);
				c.infoDialog = Add<ShowDialog>(c.infoButton);
				c.boxOutline = Label("Chosen", c.transform, "character_chosen").gameObject;
			});
		}
		Add<GuiCharacterSelect>(s, g => { g.characterScrollView = view; g.modules = modules; });
	}
}
