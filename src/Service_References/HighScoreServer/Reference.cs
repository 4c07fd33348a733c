namespace HighScoreServer {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="WcfData", Namespace="http://schemas.datacontract.org/2004/07/HighScoreServer")]
    public class WcfData : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private bool AllClearField;
        
        private bool CoopField;
        
        private int DifficultyField;
        
        private int GameModeField;
        
        private float[] LevelMultipliersField;
        
        private long[] LevelRepairScoresField;
        
        private long[] LevelScoresField;
        
        private float MultiplierField;
        
        private string NameField;
        
        private System.DateTime PlayedDateField;
        
        private string PlayerIdField;
        
        private int PlayerTypeField;
        
        private int RepairBonusPercentageField;
        
        private string ReplayFilePathField;
        
        private int Ship1IndexField;
        
        private int Ship2IndexField;
        
        private float SlowDownPercentageField;
        
        private long TotalRepairScoreField;
        
        private long TotalScoreField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllClear {
            get {
                return this.AllClearField;
            }
            set {
                this.AllClearField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Coop {
            get {
                return this.CoopField;
            }
            set {
                this.CoopField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Difficulty {
            get {
                return this.DifficultyField;
            }
            set {
                this.DifficultyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int GameMode {
            get {
                return this.GameModeField;
            }
            set {
                this.GameModeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float[] LevelMultipliers {
            get {
                return this.LevelMultipliersField;
            }
            set {
                this.LevelMultipliersField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long[] LevelRepairScores {
            get {
                return this.LevelRepairScoresField;
            }
            set {
                this.LevelRepairScoresField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long[] LevelScores {
            get {
                return this.LevelScoresField;
            }
            set {
                this.LevelScoresField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Multiplier {
            get {
                return this.MultiplierField;
            }
            set {
                this.MultiplierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime PlayedDate {
            get {
                return this.PlayedDateField;
            }
            set {
                this.PlayedDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PlayerId {
            get {
                return this.PlayerIdField;
            }
            set {
                this.PlayerIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PlayerType {
            get {
                return this.PlayerTypeField;
            }
            set {
                this.PlayerTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RepairBonusPercentage {
            get {
                return this.RepairBonusPercentageField;
            }
            set {
                this.RepairBonusPercentageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReplayFilePath {
            get {
                return this.ReplayFilePathField;
            }
            set {
                this.ReplayFilePathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Ship1Index {
            get {
                return this.Ship1IndexField;
            }
            set {
                this.Ship1IndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Ship2Index {
            get {
                return this.Ship2IndexField;
            }
            set {
                this.Ship2IndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float SlowDownPercentage {
            get {
                return this.SlowDownPercentageField;
            }
            set {
                this.SlowDownPercentageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long TotalRepairScore {
            get {
                return this.TotalRepairScoreField;
            }
            set {
                this.TotalRepairScoreField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long TotalScore {
            get {
                return this.TotalScoreField;
            }
            set {
                this.TotalScoreField = value;
            }
        }
    }
}


[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class HighScoreServiceClient : System.ServiceModel.ClientBase<IHighScoreService>, IHighScoreService {
    
    public HighScoreServiceClient() {
    }
    
    public HighScoreServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    public bool ImprovedScore(int playerType, string name, long totalScore, int gameMode, int ship1Index, int difficulty, bool coop) {
        return base.Channel.ImprovedScore(playerType, name, totalScore, gameMode, ship1Index, difficulty, coop);
    }
    
    public HighScoreServer.WcfData[] GetHighScores(out int pageAmount, out int rank, bool coop, int gameMode, int ship1Index, int difficulty, int page, int playerType, string playerId) {
        return base.Channel.GetHighScores(out pageAmount, out rank, coop, gameMode, ship1Index, difficulty, page, playerType, playerId);
    }
    
    public string UploadScore(string playerId, int playerType, string name, byte[] replayFile) {
        return base.Channel.UploadScore(playerId, playerType, name, replayFile);
    }
    
    public string UploadScore2(string playerId, int playerType, string name, byte[] replayFile, byte[] ticketArray, uint ticket) {
        return base.Channel.UploadScore2(playerId, playerType, name, replayFile, ticketArray, ticket);
    }
    
    public byte[] DownloadReplay(string replayFileName) {
        return base.Channel.DownloadReplay(replayFileName);
    }
    
    public HighScoreServer.WcfData[] GetScoresById(out int pageAmount, out int rank, out int[] ranks, bool coop, int gameMode, int ship1Index, int difficulty, int page, int playerType, string playerId, string[] idList) {
        return base.Channel.GetScoresById(out pageAmount, out rank, out ranks, coop, gameMode, ship1Index, difficulty, page, playerType, playerId, idList);
    }
    
    public HighScoreServer.WcfData[] GetSpecificScore(out int rank, out int page, out int pageAmount, bool coop, int gameMode, int ship1Index, int difficulty, int playerType, string id) {
        return base.Channel.GetSpecificScore(out rank, out page, out pageAmount, coop, gameMode, ship1Index, difficulty, playerType, id);
    }
}
