// ラベル用ローカライズメッセージ: the entry HpLocalizeManager.GetMessage returns, named by the
// label code it was looked up with.
global using HpLabelMessage = HpLocalizeMessage;
