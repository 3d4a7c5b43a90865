/*
 * A confirm dialog for one friend action: send, cancel, approve or reject a request, or delete a
 * friend. Callers set the action and target with SetRequestParam, and optional callbacks with
 * SetOnSuccessRequest and SetOnCloseResultDialog, before opening it. Start copies those statics
 * into fields, clears them, picks the localized confirm and result texts, and wires the buttons.
 * OK calls the matching API once; on success the dialog closes, the callbacks run, and a small
 * message window shows the result text.
 */
using UnityEngine;
using UnityEngine.UI;


public class HpDialogFriendRequest : MonoBehaviour
{
	/// <summary>
	/// Static hand-off slots written by the setters and read once by Start; the mbr fields below
	/// hold this instance's copies.
	/// </summary>
	private static eREQUEST_TYPE	s_requestType;
	private static uint				s_requestUserId;
	private static string			s_requestUserName = string.Empty;
	private static ulong			s_friendshipId;
	private static System.Action	s_onCloseResult;
	private static System.Action	s_onSuccessResult;

	public HpDialog dialog;

	public Text titleText;
	public Text bodyText;
	public HpButtonEX okButton;
	public HpButtonEX closeButton;

	private eREQUEST_TYPE		mbrRequestType;
	private uint				mbrRequestUserId;
	private string				mbrRequestUserName = string.Empty;
	private ulong				mbrFriendshipId;
	private System.Action		mbrOnCloseResult;
	private System.Action		mbrOnSuccessResult;
	/// <summary>
	/// Result texts are prepared in Start so cbRequestSuccess can hand them to the message window.
	/// </summary>
	private string				mbrResultTitle = string.Empty;
	private string				mbrResultBody = string.Empty;

	/// <summary>
	/// Set while a request is out, so repeated OK taps send only one; it is reset on failure so the
	/// user can retry.
	/// </summary>
	bool						mbrIsRequesting;


	private void Start()
	{
		this.mbrRequestType		= s_requestType;
		this.mbrRequestUserId	= s_requestUserId;
		this.mbrRequestUserName	= s_requestUserName;
		this.mbrFriendshipId	= s_friendshipId;
		this.mbrOnCloseResult	= s_onCloseResult;
		this.mbrOnSuccessResult	= s_onSuccessResult;

		// テキスト類設定
		switch( this.mbrRequestType )
		{
			case eREQUEST_TYPE.REQUEST:
				this.titleText.text		= HpLocalizeManager.GetMessage( "friendrequest/dialog_title" ).message;
				this.bodyText.text 		= string.Format( HpLocalizeManager.GetMessage( "friendrequest/dialog_body_request_confirm" ).message, this.mbrRequestUserName );
				this.mbrResultTitle		= HpLocalizeManager.GetMessage( "friendrequest/dialog_title" ).message;
				this.mbrResultBody		= string.Format( HpLocalizeManager.GetMessage( "friendrequest/dialog_body_request_result" ).message, this.mbrRequestUserName );
		break;
			case eREQUEST_TYPE.CANCEL:
				this.titleText.text		= HpLocalizeManager.GetMessage( "friendrequest/dialog_title" ).message;
				this.bodyText.text 		= string.Format( HpLocalizeManager.GetMessage( "friendrequest/dialog_body_cancel_confirm" ).message, this.mbrRequestUserName );
				this.mbrResultTitle		= HpLocalizeManager.GetMessage( "friendrequest/dialog_title" ).message;
				this.mbrResultBody		= string.Format( HpLocalizeManager.GetMessage( "friendrequest/dialog_body_cancel_result" ).message, this.mbrRequestUserName );
		break;
			case eREQUEST_TYPE.APPROVE:
				this.titleText.text		= HpLocalizeManager.GetMessage( "friendrequest/dialog_title" ).message;
				this.bodyText.text 		= string.Format( HpLocalizeManager.GetMessage( "friendrequest/dialog_body_approve_confirm" ).message, this.mbrRequestUserName );
				this.mbrResultTitle		= HpLocalizeManager.GetMessage( "friendrequest/dialog_title" ).message;
				this.mbrResultBody		= string.Format( HpLocalizeManager.GetMessage( "friendrequest/dialog_body_approve_result" ).message, this.mbrRequestUserName );
		break;
			case eREQUEST_TYPE.REJECT:
				this.titleText.text		= HpLocalizeManager.GetMessage( "friendrequest/dialog_title" ).message;
				this.bodyText.text 		= string.Format( HpLocalizeManager.GetMessage( "friendrequest/dialog_body_reject_confirm" ).message, this.mbrRequestUserName );
				this.mbrResultTitle		= HpLocalizeManager.GetMessage( "friendrequest/dialog_title" ).message;
				this.mbrResultBody		= string.Format( HpLocalizeManager.GetMessage( "friendrequest/dialog_body_reject_result" ).message, this.mbrRequestUserName );
		break;
			case eREQUEST_TYPE.DELETE:
				this.titleText.text		= HpLocalizeManager.GetMessage( "friendrequest/dialog_title" ).message;
				this.bodyText.text 		= string.Format( HpLocalizeManager.GetMessage( "friendrequest/dialog_body_delete_confirm" ).message, this.mbrRequestUserName );
				this.mbrResultTitle		= HpLocalizeManager.GetMessage( "friendrequest/dialog_title" ).message;
				this.mbrResultBody		= string.Format( HpLocalizeManager.GetMessage( "friendrequest/dialog_body_delete_result" ).message, this.mbrRequestUserName );
		break;
			default:
				break;
		}

		this.okButton.OnClickUp( () => { this.RequestAPI(); } );
		this.closeButton.OnClickUp( () => { this.dialog.CloseDialog(); } );

		// 初期化
		s_requestUserId		= 0;
		// Clearing after the copy stops a later dialog opened without new setters from reusing
		// this target or its callbacks; the request type is left as set.
		s_requestUserName	= string.Empty;
		s_friendshipId		= 0;
		s_onCloseResult		= null;
		s_onSuccessResult	= null;
	}

	void RequestAPI()
	{
		if( this.mbrIsRequesting == false )
		{
			this.mbrIsRequesting = true;

			HpLoadingManager.ShowLoading( HpLoadingManager.eLOADTYPE.DIALOG );

			switch( this.mbrRequestType )
			{
				case eREQUEST_TYPE.REQUEST:
					HpRequestFriendRequest	reqRequest = new HpRequestFriendRequest();
					reqRequest.friendId	= this.mbrRequestUserId;
					// REQUEST sends the user id, since no friendship exists yet; APPROVE and the
					// delete cases use the friendship id.
					HpAPIManager.ReqAPI< HpResponseFriendDetail >( HpAPIDef.eAPITYPE.FRIEND_REQUEST, this.cbRequestSuccess, reqRequest, this.cbRequestFailed );
					break;
				case eREQUEST_TYPE.APPROVE:
					HpRequestFriendAccept	reqApprove	= new HpRequestFriendAccept();
					reqApprove.friendship_id	= this.mbrFriendshipId;
					HpAPIManager.ReqAPI< HpResponseFriendDetail >( HpAPIDef.eAPITYPE.FRIEND_ACCEPT, this.cbRequestSuccess, reqApprove, this.cbRequestFailed );
					break;
				// Cancelling, rejecting and deleting all go to the delete endpoint with the
				// friendship id.
				case eREQUEST_TYPE.CANCEL:
				case eREQUEST_TYPE.REJECT:
				case eREQUEST_TYPE.DELETE:
					HpRequestFriendDelete	req = new HpRequestFriendDelete();
					req.friendship_id	= this.mbrFriendshipId;
					HpAPIManager.ReqAPI< HpResponseFriendDetail >( HpAPIDef.eAPITYPE.FRIEND_DELETE, this.cbRequestSuccess, req, this.cbRequestFailed );
					break;
				default:
					break;
			}
		}
	}

	private void cbRequestSuccess( HpResponseFriendDetail pRes )
	{
		HpLoadingManager.HideLoading( HpLoadingManager.eLOADTYPE.DIALOG );

		this.dialog.CloseDialog();

		// Only a sent request refreshes friend info, and only when HpScreenProducer.I exists.
		if( this.mbrRequestType == eREQUEST_TYPE.REQUEST )
		{
			if( HpScreenProducer.I != null )
			{
				HpScreenProducer.I.UpdateFriendInfo( pRes );
			}
		}

		if( this.mbrOnSuccessResult != null )
		{
			this.mbrOnSuccessResult();
		}

		// The result texts and the close callback are passed through static setters before the
		// message window is requested, the same hand-off this dialog uses for its own input.
		HpDialogMessageWindow.SetTexts( this.mbrResultTitle, this.mbrResultBody );

		if( this.mbrOnCloseResult != null )
		{
			HpDialogCommonWindowBase.SetOnPopDownEnd( this.mbrOnCloseResult );
		}
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS );
	}

	/// <summary>
	/// Clears the guard so OK works again; the return value is handed back to HpAPIManager.
	/// </summary>
	private bool cbRequestFailed( HpAPIError pError )
	{
		this.mbrIsRequesting = false;

		return false;
	}

	/// <summary>
	/// リクエスト条件の設定処理
	/// </summary>
	public static void SetRequestParam( eREQUEST_TYPE eRequestType, HpResponseFriendDetail pFriendDetail )
	{
		// Takes the id, name and friendship id from the detail, so its friendship must be
		// non-null.
		SetRequestParam( eRequestType, pFriendDetail.id, pFriendDetail.name, pFriendDetail.friendship.id );
	}
	/// <summary>
	/// lFriendshipId defaults to 0, which the REQUEST path never reads.
	/// </summary>
	public static void SetRequestParam( eREQUEST_TYPE eRequestType, uint sRequestUserId, string pRequestUserName, ulong lFriendshipId = 0 )
	{
		s_requestType	= eRequestType;
		s_requestUserId	= sRequestUserId;
		s_requestUserName = pRequestUserName;
		s_friendshipId	= lFriendshipId;
	}

	/// <summary>
	/// 結果表示ダイアログを閉じた際に追加で実行する処理を設定
	/// </summary>
	public static void SetOnCloseResultDialog( System.Action cbOnClose )
	{
		s_onCloseResult = cbOnClose;
	}
	public static void SetOnSuccessRequest( System.Action cbOnSuccess )
	{
		s_onSuccessResult = cbOnSuccess;
	}

	/// <summary>
	/// Selects both the texts in Start and the endpoint in RequestAPI.
	/// </summary>
	public enum eREQUEST_TYPE
	{
		REQUEST,
		CANCEL,
		APPROVE,
		REJECT,
		DELETE,
	}
}
