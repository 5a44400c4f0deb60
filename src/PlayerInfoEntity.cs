/*
 * Maps a player's saved record to the DynamoDB table PlayerInfo through the AWS SDK object
 * persistence model. UserID is the hash key, and each other property is a stored attribute.
 */
using UnityEngine;
using Amazon.DynamoDBv2.DataModel;


[Amazon.DynamoDBv2.DataModel.DynamoDBTable("PlayerInfo")]
public class PlayerInfoEntity {

    /// <summary>
    /// The persistence context creates instances through this parameterless constructor when
    /// loading items.
    /// </summary>
    public PlayerInfoEntity() { }

    [Amazon.DynamoDBv2.DataModel.DynamoDBHashKey]
    public string UserID { get; set;}
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public int Coins { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public int Pinko { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public int Trampoline { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public int BestScore { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public int OnTutorialMission { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public bool GetWelcomeGift { get; set; }



}
