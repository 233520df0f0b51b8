/*
 * Builds and maintains the shop's product list. On the first enable it instantiates one module
 * under the product grid for each eligible ShopManager product; every enable then refreshes each
 * module's info, lays out the grid and resets the scroll. The created modules are kept in
 * productModules, which the refresh and ConsumePurchase loops walk.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiShop : Singleton<GuiShop>
{
	public	GameObject			productModulePrefab;
	private	bool				modulesCreated;
	
	public	GuiShopModule[]		productModules;
	
	public 	UIElement			productGrid;
	public	UIPanel				productPanel;
	public	UIScrollView		productScrollView;
	public	UIGrid				grid;
	
	private void Start()
	{
		// Purchases are restored once, when the shop object first starts.
		InAppPurchaseManager.Instance.RestorePurchases();
	}

	private void OnEnable()
	{
		// Modules are built only on the first enable; later enables just refresh the existing
		// ones.
		if ( !modulesCreated )
		{
			CreateProductModules();
		}
		
		UpdateProductModules();
		
		ResetScroll();

		if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
		{
			// Controller focus starts on the first module, which requires at least one product to
			// have produced a module.
			UICamera.hoveredObject = productModules[0].button.gameObject;
		}
	}
	
	[ExposeMethodInEditor]
	public void CreateProductModules()
	{
		// DestroyImmediate also works outside play mode, which this editor-exposed method needs.
		for ( int i = 0; i < productModules.Length; i++)
		{
			if ( productModules[i] != null )
			{
				DestroyImmediate(productModules[i].gameObject);
			}
		}
		
		List<GuiShopModule> createdModules = new List<GuiShopModule>();
		
		for ( int i = 0; i < ShopManager.Instance.products.Length; i++)
		{
			ShopProduct product = ShopManager.Instance.products[i];

			// Also removes a module the product still references, covering modules that are not in
			// the array.
			if ( product.activeModule != null )
			{
				DestroyImmediate(product.activeModule);
			}
			
			// Products excluded on this platform and products without their stat variable get no
			// module; the latter is logged.
			if (PlatformManager.IncludesCurrentPlatform(product.excludeFromPlatforms))
			{
				continue;
			}

			if (!product.hasVariable)
			{
				Debug.LogWarning(string.Format("Variable '{0}' not found for shop item '{1}'", product.statVariableName, product.name));
				continue;
			}
			
			product.activeModule = (GameObject)Instantiate(productModulePrefab);
			// Named index then id, e.g. product 3 with id "gems" becomes "3 gems".
			product.activeModule.name = i + " " +  product.id;
			product.activeModule.transform.parent = productGrid.trans;
			
			// Local transform is reset after parenting, so the module sits at the grid origin at
			// the grid's scale before Reposition lays it out.
			product.activeModule.transform.localPosition = Vector3.zero;
			product.activeModule.transform.localRotation = Quaternion.identity;
			product.activeModule.transform.localScale = Vector3.one;
			
			GuiShopModule productModule = product.activeModule.GetComponent<GuiShopModule>();
			productModule.product = product;
			
			if ( product.prefab != null )
			{
				productModule.spriteObj = (GameObject)Instantiate(product.prefab);
				productModule.spriteObj.name = "Sprite";
				
				productModule.spriteTrans = productModule.spriteObj.transform;
				productModule.spriteTrans.parent = productModule.spriteParent;
				productModule.spriteTrans.localPosition = Vector3.zero;
				productModule.spriteTrans.localRotation = Quaternion.identity;
				productModule.spriteTrans.localScale = Vector3.one;
			}
			
			createdModules.Add(productModule);
			
			grid.Reposition();
		}
		
		// Holds only the created modules, so an index here can differ from the same product's
		// index in ShopManager.products.
		productModules = createdModules.ToArray();
		
		modulesCreated = true;
	}
	
	[ExposeMethodInEditor]
	public void UpdateProductModules()
	{
		for ( int i = 0; i < productModules.Length; i++ )
		{
			productModules[i].UpdateProductInfo();
		}
		
		grid.Reposition();
	}
	
	[ExposeMethodInEditor]
	public void ResetScroll()
	{
		productScrollView.ResetPosition();
	}
	
	public void ConsumePurchase(string productId)
	{
		for ( int i = 0; i < productModules.Length; i++ )
		{
			// Only an unowned (value <= 0) in-app product with a matching id is set to 1; matching
			// items that are already owned are left alone.
			if ( productModules[i].product.storeType == ShopProduct.StoreType.InAppPurchase && productModules[i].product.id == productId && productModules[i].product.value <= 0 )
			{
				productModules[i].product.value = 1;
				productModules[i].UpdateProductInfo();
			}
		}
		grid.Reposition();
	}
}
