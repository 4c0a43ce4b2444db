/*
 * Holds the payment verification paths for each platform, with separate test paths. It also holds
 * the result strings for success, failure and receipt errors, the single ad-removal product id and
 * the product count.
 */
using UnityEngine;

public static class IAPConstans {

    // 送信用共通

    public const string CheckURL_And = "bill/verification_a.php"; // AOS：支払い検証
    public const string CheckURL_iOS = "bill/verification_i.php"; // IOS：支払い検証
    public const string CheckURL_And_Test = "bill/verification_a_test.php"; // AOS：支払い検証
    public const string CheckURL_iOS_Test = "bill/verification_i_test.php"; // IOS：支払い検証

    // 返却用
    public const string Flug_Success = "success"; // 決済成功
    public const string Flug_Faild = "faild"; // 決済失敗
    public const string Flug_ReceiptFaild = "receipt_error"; // レシートエラー

    //広告削除用
    public const string ItemID_0001 = "remove_ads";

    //商品数
    public const int Product_Count = 1;

    //Appleストアフラグ用
    public const string ItemID_appstore = ".appstore";

}
