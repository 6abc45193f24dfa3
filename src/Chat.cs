/*
 * Plain data classes for a support chat: one message with its sender and text, one support case
 * summarising a user's conversation, and the service-status reply saying whether support is
 * available and what to show otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

class CSMsg
{
    public long msg_id;
    public int sender_user_id;
    public string sender;
    public string msg;
    public string created_at;
}

class CSCase
{
    public int case_no;
    public int user_id;
    public string nick;
    public string vip_rank;
    public string created_at;
    public string last_updated_at;
    public string last_msg;
    public string game_master;
    public bool has_new;
    public string account;
}

class ClientCSServiceStatusResponse
{
    public string empty_history_message; // 会話履歴が0件のときに管理者へ表示するメッセージ
    public string cs_service_stage;    // 利用可能な状態
    public string cs_service_message;  // cs_service_stageがnoneのときに表示するメッセージ
    public string created_at;
}
