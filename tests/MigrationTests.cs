/*
 * Checks that Migration recognises a v1 level and rewrites it into the 1.1 layout that JsonUtility
 * reads into IO.SerializableLevel. In v1, station properties and wagon connections sit inside each
 * piece. In 1.1, stations and wagons are listed separately and point back to their pieces by
 * index.
 */
using LevelEditor;
using UnityEngine;
using Xunit;

public class MigrationTests {
    /// <summary>
    /// The level name holds escaped quotes, so migration has to keep JSON string escapes intact for
    /// the name check to pass.
    /// </summary>
    const string v1 = @"{""pieces"":[
  {""pieceName"":""Straight"",""position"":{""x"":1,""y"":0,""z"":2.5},""rotation"":90,""flipped"":false},
  {""pieceName"":""Station"",""position"":{""x"":3,""y"":0,""z"":2},""rotation"":0,""flipped"":true,
   ""stationProperties"":{""type"":2,""generateType0"":false,""generateType1"":false,""generateType2"":true,""generateType3"":false}},
  {""pieceName"":""Train"",""position"":{""x"":1,""y"":0,""z"":2},""rotation"":0,""flipped"":false,
   ""wagonConnections"":[{""fromPieceIndex"":2,""fromIndex"":1,""toPieceIndex"":0,""toIndex"":0,""progress"":0.25}]}],
 ""properties"":{""name"":""Old \""loop\"""",""timeLimit"":120,""passengerTarget"":8,""completedByAuthor"":true},""theme"":""winter""}";

    [Fact]
    public void olderFileIsRecognisedAndMigratedIntoTheLayoutIOReads() {
        Assert.True(Migration.isV1Format(v1));
        var level = JsonUtility.FromJson<IO.SerializableLevel>(Migration.migrateJSON(v1));

        Assert.Equal("1.1", level.version);
        Assert.Equal(new[] { "Straight", "Station", "Train" }, System.Array.ConvertAll(level.pieceInfos, p => p.pieceName));
        Assert.Equal(new Vector3(1, 0, 2.5f), level.pieceInfos[0].position);
        Assert.Equal(90, level.pieceInfos[0].rotation);
        Assert.True(level.pieceInfos[1].flipped);
        var station = Assert.Single(level.stationInfos);
        // Index 1 is the Station's place in the pieces array.
        Assert.Equal(1, station.pieceInfoIndex);
        Assert.Equal(2, station.stationProperties.type);
        Assert.True(station.stationProperties.generateType2);
        var wagon = Assert.Single(level.wagonInfos);
        // The Train is the third piece, so its index is 2.
        Assert.Equal(2, wagon.pieceInfoIndex);
        var connection = Assert.Single(wagon.wagonConnectionInfos);
        // Comparing tuples checks all five connection fields in one assertion.
        Assert.Equal((2, 1, 0, 0, 0.25f), (connection.fromPieceIndex, connection.fromIndex, connection.toPieceIndex, connection.toIndex, connection.progress));
        Assert.Equal(("Old \"loop\"", 120, 8, true), (level.properties.name, level.properties.timeLimit, level.properties.passengerTarget, level.properties.completedByAuthor));
        Assert.Equal("winter", level.theme);

        // a 1.1 file as IO writes it is not taken for an older one
        Assert.False(Migration.isV1Format(JsonUtility.ToJson(level, true)));
    }
}
