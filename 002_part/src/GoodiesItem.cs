using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One shop entry: shows the cost, title and description, switches between buy and play buttons,
/// and runs the purchase flow.
/// </summary>
public class GoodiesItem : MonoBehaviour
{
	public SpriteText m_CostText;
	public SpriteText m_Description;
	public SpriteText m_Title;
	
	public UIButton m_BuyButton;
	public UIButton m_PlayButton;
	
	public BasicEffect m_FXBuySuccess;
	public BasicEffect m_FXBuyFail;
	
	public int m_OptionID = -1;
	
	public string m_IapId
    {
        get
        {
			// The store product id is made from the option id, e.g. option 12 becomes
			// "draranix.option12".
			return "draranix.option"+m_OptionID.ToString();
        }
    }

	private int m_DefaultOutfitOption = -1;
	
	void OnEnable()
    {
		Messenger.AddListener( gameObject, "UpdateItems", OnUpdateItems );
		Messenger<int>.AddListener( gameObject, "UpdateItem", OnUpdateItem );
		// Deferred so the option data is available before the first refresh.
		Invoke( "OnUpdateItems", .001f );
	}
	
    void OnDisable()
    {
		Messenger.RemoveListener( gameObject, "UpdateItems", OnUpdateItems );
		Messenger<int>.RemoveListener( gameObject, "UpdateItem", OnUpdateItem );
	}
    
    void OnUpdateItems()
    {
		// -1 means no option is set, so there is nothing to display.
		if ((!enabled)||(m_OptionID == -1))
			return;
		
		//  Display correct values for this nut entry.
		PlayerOptionParser.Option opt = null;
		Messenger<int,PlayerOptionParser.Option>.BroadcastToAllListeners("GetOption",ref m_OptionID,ref opt);
		if (opt != null)
		{
			UpdateItem(opt);
		}
    }
    
    void OnUpdateItem(ref int OptionID)
    {
    	// Only reacts to updates for its own option.
    	if ( m_OptionID != OptionID ) return;
    	OnUpdateItems();
	}
	
    void UpdateItem(PlayerOptionParser.Option Option)
    {
    	if (Option == null)
    		return;

		bool purchased = false;
		Messenger<int,bool>.BroadcastToAllListeners("CanPlayerUse",ref m_OptionID,ref purchased);			
		
		if ( null != m_CostText ) 
		{
		    bool real = false;
			string cost = string.Empty;
			if (Option.Cost > 0)
			{
				//  It's a real money item.
				real = true;
				// Cost is kept in cents and formatted as currency with the current culture, e.g.
				// 199 is shown as 1.99 with the currency symbol.
				cost = (Option.Cost*.01f).ToString("C2");
			}
			else if (Option.CostBang > 0)
			{
				cost = Option.CostBang.ToString();
			}
			
			if (!Option.IsRepeatable)
			{
				//  Some options are purchasable once (gear and outfits). 
				//  Some options are repeatable (multi-use items).
				if (( purchased )||(Option.OptionID == m_DefaultOutfitOption))
				{
					cost = string.Empty;
					real = true;
				}
			}
			
			if ((null != m_CostText)&&(m_CostText.Text != cost))
				m_CostText.Text = cost;
		}

        if ( null != m_Title )
        {
			if (m_Title.Text != Option.Title)
				m_Title.Text = Option.Title;
		}
        
        if ( null != m_Description )
		{
			if (m_Description.Text != Option.Description)
				m_Description.Text = Option.Description;
		}
        
        if ( null != m_BuyButton )
        {
			// The buy button and the play button are exclusive; ownership decides which one is
			// shown.
			m_BuyButton.gameObject.SetActiveRecursively(!purchased);
        }
        
        if ( null != m_PlayButton )
        {
			m_PlayButton.gameObject.SetActiveRecursively(purchased);
		}
	}
	
	//==========  Purchase processing
	public void OnBuy()
	{
		PlayerOptionParser.Option opt = new PlayerOptionParser.Option();
		Messenger<int,PlayerOptionParser.Option>.BroadcastToAllListeners("GetOption",ref m_OptionID,ref opt);
		
		MonoBehaviour me = this;
		
		// Selecting an owned outfit, or the default outfit, only sets the skin and never charges.
		if (opt.Type == "outfit")
		{
			//  Get information about this option and check to see if we've already purchased it.
			//  If not then we can re-use it.  If we haven't then go through normal processing.
			bool purch = false;
			Messenger<int,bool>.BroadcastToAllListeners("CanPlayerUse",ref m_OptionID,ref purch);
			if (purch || m_OptionID == m_DefaultOutfitOption)	// if the default is purchased, nut bag cannot select it, hence the extra condition
			{
				//  Yes, it's already been used, so we're just going to set it as the outfit and be done with it.
				int skinID = (m_OptionID == m_DefaultOutfitOption) ? 0 : m_OptionID;				
				Messenger<int>.BroadcastToAllListeners("SetSkin", ref skinID );
				Messenger.BroadcastToAllListeners( "UpdateItems" );
				return;
			}
		}
		
		// A one-time item that became owned through an earlier click in the same exchange is
		// ignored here.
		if (!opt.IsRepeatable)
		{
			//  Prevent the player from spam clicking on a purchase.  If they got here,
			//  they hadn't bought the option yet, now they have as part of the response to the previous click.
			bool purch = false;
			Messenger<int,bool>.BroadcastToAllListeners("CanPlayerUse",ref m_OptionID,ref purch);
			if (purch)
				return;
		}
		
		//  Get the cost of the item and prompt the player
		string title;
		string body;
		// Names of methods on this object that the message box invokes; an empty string means no
		// handler for that choice.
		string yes = "OnBuyConfirmed";
		string no = string.Empty;
		
		int coins = 0;
		Messenger<int>.BroadcastToAllListeners("GetNuts", ref coins );
		
		// Real-money price takes precedence over the in-game price; a player who cannot afford an
		// in-game item is offered the nuts page instead.
		if (opt.Cost > 0)
		{
			title = "Purchase-Confirm-Nuts";
			body = ( opt.Cost*.01f).ToString( "C2" );
			
			Messenger<string,MonoBehaviour,string,string,string>.BroadcastToAllListeners( "MessageBoxCustom", ref title, ref me, ref yes, ref no, ref body );
		}
		else if (coins >= opt.CostBang)
		{
			title = "Purchase-Confirm-Other";
			body = opt.CostBang.ToString();
			
			Messenger<string,MonoBehaviour,string,string,string>.BroadcastToAllListeners( "MessageBoxCustom", ref title, ref me, ref yes, ref no, ref body );
		}
		else
		{
			title = "Need-Nuts";
			yes = "GoToNutsPage";
			
			Messenger<string,MonoBehaviour,string,string>.BroadcastToAllListeners( "MessageBox", ref title, ref me, ref yes, ref no );
		}
	}
	
	public void OnBuyConfirmed()
	{
		int nuts = 0;
		Messenger<int>.BroadcastToAllListeners("GetNuts", ref nuts );

		PlayerOptionParser.Option opt = new PlayerOptionParser.Option();
		Messenger<int,PlayerOptionParser.Option>.BroadcastToAllListeners("GetOption",ref m_OptionID,ref opt);
		
		// Checks run in the same order as OnBuy, so the confirmed action matches the prompt that
		// was shown.
		if (opt.Cost > 0)
		{
			if ((Application.platform == RuntimePlatform.IPhonePlayer)||(Application.platform == RuntimePlatform.Android))
			{
				bool waiting = true;
				// Shows the loading state until StoreKitStopListening clears it on success,
				// failure or cancel.
				Messenger<bool>.BroadcastToAllListeners( "ToggleGoodiesLoading", ref waiting );
				
				IAPInterface.purchaseProduct( m_IapId, OnPurchaseSuccess, OnPurchaseFailed, OnPurchaseCancelled );
			}
			else
			{
				//  Not on mobile device, apply fake money purchase.
				Messenger<int>.BroadcastToAllListeners("AddNuts", ref opt.RewardBang );
				
				//  Play effect.
				if ( null != m_FXBuySuccess )
				{
					BasicEffect.PlayEffect( gameObject, m_FXBuySuccess );
				}
			}
		}
		else if (nuts >= opt.CostBang)
		{
    		if ( null != m_FXBuySuccess )
    		{
				BasicEffect.PlayEffect( gameObject, m_FXBuySuccess );
			}

			//  Deduct nuts for the purchase.
			int nutsCost = opt.CostBang * -1;
			Messenger<int>.BroadcastToAllListeners("AddNuts", ref nutsCost );

			//  Buy item in the database
			int quantityToBuy = 1;
			Messenger<int,int>.BroadcastToAllListeners("AddOption",ref m_OptionID,ref quantityToBuy);
			
			//  Update state for this item
			UpdateItem(opt);
			
			if (opt.Type == "gear")
			{
				Messenger.BroadcastToAllListeners( "BoughtUpgrade" );
			}
			
			if (opt.Type == "outfit")
			{
				Messenger.BroadcastToAllListeners( "BoughtOutfit" );
			}
			
			Dictionary<string, string> mParameters = new Dictionary<string, string>();
			// The logged value is the negative amount, as sent to AddNuts.
			mParameters.Add( "Nuts", nutsCost.ToString() );
			mParameters.Add( "OptionID", m_OptionID.ToString() );
			mParameters.Add( "Option", opt.Title );
			MetricsInterface.logEventWithParameters( "BuyItem", mParameters );
		}
		else
		{
   			if ( null != m_FXBuyFail )
			{
				BasicEffect.PlayEffect( gameObject, m_FXBuyFail );
			}

    		Messenger.BroadcastToAllListeners( "PromptToBuyNuts" );
		}
	}

	public void GoToNutsPage() 
	{
		GameObject goMainPanel = GameObject.Find( "Panel-Manager" );
		//  Bring in the shop panel.
		if (null != goMainPanel)
		{
			goMainPanel.GetComponent<UIPanelManager>().BringIn("Shop-Panel");
		}
		
		GameObject storePageManager = GameObject.Find( "Store-Panel-Manager" );
		//  Show the nuts panel for the store.
		if (storePageManager != null)
		{
			storePageManager.GetComponent<UIPanelManager>().BringIn("Panel-MoreNuts",UIPanelManager.MENU_DIRECTION.Auto);

			GameObject goNuts = GameObject.Find("Panel-MoreNuts");
			if (null != goNuts)
			{
				// Scrolls the nuts list back to the top whenever the page is opened.
				goNuts.GetComponentInChildren<UIScrollList>().ScrollListTo( 0 );
			}
		}
	}

    //  Process the product data returned by the store.
    void OnProductData( List<StoreKitProduct> productList )
    {
		foreach (StoreKitProduct data in productList)
		{
			if (data.productIdentifier == m_IapId)
			{
				// Stops listening for product data once this item's product is found.
				IAPInterface.clearListeners( null, null, null, OnProductData );
				
				m_CostText.Text = data.currencySymbol + data.price;
            }
        }
    }

	void OnPurchaseSuccess( string productIdentifier )
	{
		// Callbacks for other products grant nothing but still stop listening.
		if (productIdentifier == m_IapId)
        {
			if ( null != m_FXBuySuccess )
			{
				BasicEffect.PlayEffect( gameObject, m_FXBuySuccess );
			}
			
			PlayerOptionParser.Option opt = new PlayerOptionParser.Option();
			Messenger<int,PlayerOptionParser.Option>.BroadcastToAllListeners("GetOption",ref m_OptionID,ref opt);
			
			int coins = 0;
			Messenger<int>.BroadcastToAllListeners("GetNuts", ref coins );
			
			//  Add nuts to your balance.
			Messenger<int>.BroadcastToAllListeners("AddNuts", ref opt.RewardBang );

			Dictionary<string, string> mParameters = new Dictionary<string, string>();
			mParameters.Add( "NutsHad", coins.ToString() );
			mParameters.Add( "NutsBought", opt.RewardBang.ToString() );
			MetricsInterface.logEventWithParameters( "BuyNutPack", mParameters );
        }
        
        StoreKitStopListening();
	}
    
    void OnPurchaseFailed( string error )
    {
        Debug.Log( "====== IAP FAILED: " + error );
        
        if ( null != m_FXBuyFail )
		{
			BasicEffect.PlayEffect( gameObject, m_FXBuyFail );
		}
		
		MonoBehaviour me = this;
		
    	string yes = string.Empty;
		string no = string.Empty;
		string title = "Not-Connected";
		Messenger<string,MonoBehaviour,string,string>.BroadcastToAllListeners( "MessageBox", ref title, ref me, ref yes, ref no ); // Prompt for connection.
        
		StoreKitStopListening();
    }

    void OnPurchaseCancelled( string error )
    {
		StoreKitStopListening();
    }
    
    /// <summary>
    /// Every store outcome ends here, which releases the callbacks and ends the loading state.
    /// </summary>
    void StoreKitStopListening()
    {
		//  Stop listening on the call backs from the appstore purchase.
		IAPInterface.clearListeners( OnPurchaseSuccess, OnPurchaseFailed, OnPurchaseCancelled, null );

		//  Let the listening UI know that it can allow the player to interact
		//  with the environment again.
		bool notwaiting = false;
		Messenger<bool>.BroadcastToAllListeners( "ToggleGoodiesLoading", ref notwaiting );
	}
}
