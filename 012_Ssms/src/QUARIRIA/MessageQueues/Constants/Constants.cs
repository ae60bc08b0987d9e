namespace QUARIRIA.MessageQueues.Constants {

[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[System.Runtime.Serialization.DataContractAttribute(Name="enActivitySearchMethod", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.MessageQueues.Constants")]
public enum enActivitySearchMethod {
    
    [System.Runtime.Serialization.EnumMember()]
    SearchfromAlarmID = 0,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchfromDate = 1,
    
    [System.Runtime.Serialization.EnumMember()]
    IncludeAll = 2,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchbyWho = 3,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchbyWhat = 4,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchbyWhere = 5,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchbyWhen = 6,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchbyAlarmID = 7,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchbyDeviceType = 8,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchbyAlarmEvent = 9,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchbyClearedFlag = 10,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchbyCardHolderID = 11,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchbyCardNumber = 12,
}

[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[System.Runtime.Serialization.DataContractAttribute(Name="enAlarmActionStatus", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.MessageQueues.Constants")]
public enum enAlarmActionStatus {
    
    [System.Runtime.Serialization.EnumMember()]
    AcknowledgedRequiresReset = 0,
    
    [System.Runtime.Serialization.EnumMember()]
    Acknowledged = 1,
    
    [System.Runtime.Serialization.EnumMember()]
    Cleared = 2,
    
    [System.Runtime.Serialization.EnumMember()]
    Locked = 3,
}

[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[System.Runtime.Serialization.DataContractAttribute(Name="enAlarmActivtityCategory", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.MessageQueues.Constants")]
public enum enAlarmActivtityCategory {
    
    [System.Runtime.Serialization.EnumMember()]
    NotApplicable = 0,
    
    [System.Runtime.Serialization.EnumMember()]
    System1 = 200,
    
    [System.Runtime.Serialization.EnumMember()]
    System2 = 201,
    
    [System.Runtime.Serialization.EnumMember()]
    System3 = 202,
    
    [System.Runtime.Serialization.EnumMember()]
    System4 = 203,
    
    [System.Runtime.Serialization.EnumMember()]
    System5 = 204,
    
    [System.Runtime.Serialization.EnumMember()]
    System6 = 205,
    
    [System.Runtime.Serialization.EnumMember()]
    System7 = 206,
    
    [System.Runtime.Serialization.EnumMember()]
    System8 = 207,
    
    [System.Runtime.Serialization.EnumMember()]
    System9 = 208,
    
    [System.Runtime.Serialization.EnumMember()]
    System10 = 209,
    
    [System.Runtime.Serialization.EnumMember()]
    System11 = 210,
    
    [System.Runtime.Serialization.EnumMember()]
    System12 = 211,
    
    [System.Runtime.Serialization.EnumMember()]
    System13 = 212,
    
    [System.Runtime.Serialization.EnumMember()]
    System14 = 213,
    
    [System.Runtime.Serialization.EnumMember()]
    System15 = 214,
    
    [System.Runtime.Serialization.EnumMember()]
    System16 = 215,
    
    [System.Runtime.Serialization.EnumMember()]
    System17 = 216,
    
    [System.Runtime.Serialization.EnumMember()]
    System18 = 217,
    
    [System.Runtime.Serialization.EnumMember()]
    System19 = 218,
    
    [System.Runtime.Serialization.EnumMember()]
    System20 = 219,
    
    [System.Runtime.Serialization.EnumMember()]
    System21 = 220,
    
    [System.Runtime.Serialization.EnumMember()]
    System22 = 221,
    
    [System.Runtime.Serialization.EnumMember()]
    System23 = 222,
    
    [System.Runtime.Serialization.EnumMember()]
    System24 = 223,
    
    [System.Runtime.Serialization.EnumMember()]
    System25 = 224,
    
    [System.Runtime.Serialization.EnumMember()]
    System26 = 225,
    
    [System.Runtime.Serialization.EnumMember()]
    System27 = 226,
    
    [System.Runtime.Serialization.EnumMember()]
    System28 = 227,
    
    [System.Runtime.Serialization.EnumMember()]
    System29 = 228,
    
    [System.Runtime.Serialization.EnumMember()]
    System30 = 229,
    
    [System.Runtime.Serialization.EnumMember()]
    System31 = 230,
    
    [System.Runtime.Serialization.EnumMember()]
    System32 = 231,
    
    [System.Runtime.Serialization.EnumMember()]
    System33 = 232,
    
    [System.Runtime.Serialization.EnumMember()]
    System34 = 233,
    
    [System.Runtime.Serialization.EnumMember()]
    System35 = 234,
    
    [System.Runtime.Serialization.EnumMember()]
    System36 = 235,
    
    [System.Runtime.Serialization.EnumMember()]
    System37 = 236,
    
    [System.Runtime.Serialization.EnumMember()]
    System38 = 237,
    
    [System.Runtime.Serialization.EnumMember()]
    System39 = 238,
    
    [System.Runtime.Serialization.EnumMember()]
    System40 = 239,
    
    [System.Runtime.Serialization.EnumMember()]
    System41 = 240,
    
    [System.Runtime.Serialization.EnumMember()]
    System42 = 241,
    
    [System.Runtime.Serialization.EnumMember()]
    System43 = 242,
    
    [System.Runtime.Serialization.EnumMember()]
    System44 = 243,
    
    [System.Runtime.Serialization.EnumMember()]
    System45 = 244,
    
    [System.Runtime.Serialization.EnumMember()]
    System46 = 245,
    
    [System.Runtime.Serialization.EnumMember()]
    System47 = 246,
    
    [System.Runtime.Serialization.EnumMember()]
    System48 = 247,
    
    [System.Runtime.Serialization.EnumMember()]
    System49 = 248,
    
    [System.Runtime.Serialization.EnumMember()]
    System50 = 249,
    
    [System.Runtime.Serialization.EnumMember()]
    System51 = 250,
    
    [System.Runtime.Serialization.EnumMember()]
    System52 = 251,
    
    [System.Runtime.Serialization.EnumMember()]
    System53 = 252,
    
    [System.Runtime.Serialization.EnumMember()]
    System54 = 253,
    
    [System.Runtime.Serialization.EnumMember()]
    System55 = 254,
    
    [System.Runtime.Serialization.EnumMember()]
    System56 = 255,
    
    [System.Runtime.Serialization.EnumMember()]
    System57 = 256,
    
    [System.Runtime.Serialization.EnumMember()]
    System58 = 257,
    
    [System.Runtime.Serialization.EnumMember()]
    System59 = 258,
    
    [System.Runtime.Serialization.EnumMember()]
    System60 = 259,
    
    [System.Runtime.Serialization.EnumMember()]
    System61 = 260,
    
    [System.Runtime.Serialization.EnumMember()]
    System62 = 261,
    
    [System.Runtime.Serialization.EnumMember()]
    System63 = 262,
    
    [System.Runtime.Serialization.EnumMember()]
    System64 = 263,
    
    [System.Runtime.Serialization.EnumMember()]
    System65 = 264,
    
    [System.Runtime.Serialization.EnumMember()]
    System66 = 265,
    
    [System.Runtime.Serialization.EnumMember()]
    System67 = 266,
    
    [System.Runtime.Serialization.EnumMember()]
    System68 = 267,
    
    [System.Runtime.Serialization.EnumMember()]
    System69 = 268,
    
    [System.Runtime.Serialization.EnumMember()]
    System70 = 269,
    
    [System.Runtime.Serialization.EnumMember()]
    System71 = 270,
    
    [System.Runtime.Serialization.EnumMember()]
    System72 = 271,
    
    [System.Runtime.Serialization.EnumMember()]
    System73 = 272,
    
    [System.Runtime.Serialization.EnumMember()]
    System74 = 273,
    
    [System.Runtime.Serialization.EnumMember()]
    System75 = 274,
    
    [System.Runtime.Serialization.EnumMember()]
    System76 = 275,
    
    [System.Runtime.Serialization.EnumMember()]
    System77 = 276,
    
    [System.Runtime.Serialization.EnumMember()]
    System78 = 277,
    
    [System.Runtime.Serialization.EnumMember()]
    System79 = 278,
    
    [System.Runtime.Serialization.EnumMember()]
    System80 = 279,
    
    [System.Runtime.Serialization.EnumMember()]
    System81 = 280,
    
    [System.Runtime.Serialization.EnumMember()]
    System82 = 281,
    
    [System.Runtime.Serialization.EnumMember()]
    System83 = 282,
    
    [System.Runtime.Serialization.EnumMember()]
    System84 = 283,
    
    [System.Runtime.Serialization.EnumMember()]
    System85 = 284,
    
    [System.Runtime.Serialization.EnumMember()]
    System86 = 285,
    
    [System.Runtime.Serialization.EnumMember()]
    System87 = 286,
    
    [System.Runtime.Serialization.EnumMember()]
    System88 = 287,
    
    [System.Runtime.Serialization.EnumMember()]
    System89 = 288,
    
    [System.Runtime.Serialization.EnumMember()]
    System90 = 289,
    
    [System.Runtime.Serialization.EnumMember()]
    System91 = 290,
    
    [System.Runtime.Serialization.EnumMember()]
    System92 = 291,
    
    [System.Runtime.Serialization.EnumMember()]
    System93 = 292,
    
    [System.Runtime.Serialization.EnumMember()]
    System94 = 293,
    
    [System.Runtime.Serialization.EnumMember()]
    System95 = 294,
    
    [System.Runtime.Serialization.EnumMember()]
    System96 = 295,
    
    [System.Runtime.Serialization.EnumMember()]
    System97 = 296,
    
    [System.Runtime.Serialization.EnumMember()]
    System98 = 297,
    
    [System.Runtime.Serialization.EnumMember()]
    System99 = 298,
    
    [System.Runtime.Serialization.EnumMember()]
    System100 = 299,
}

[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[System.Runtime.Serialization.DataContractAttribute(Name="enAlarmSearchMethod", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.MessageQueues.Constants")]
public enum enAlarmSearchMethod {
    
    [System.Runtime.Serialization.EnumMember()]
    IncludeAll = 0,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchbyWho = 1,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchbyWhat = 2,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchbyWhere = 3,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchbyWhen = 4,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchbyAlarmID = 5,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchbyAlarmStatus = 6,
    
    [System.Runtime.Serialization.EnumMember()]
    SearchbyDeviceType = 7,
}

[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[System.Runtime.Serialization.DataContractAttribute(Name="enAlarmStatus", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.MessageQueues.Constants")]
public enum enAlarmStatus {
    
    [System.Runtime.Serialization.EnumMember()]
    NotInAlarm = 0,
    
    [System.Runtime.Serialization.EnumMember()]
    InAlarm = 1,
    
    [System.Runtime.Serialization.EnumMember()]
    AcknowledgedButNotReset = 2,
    
    [System.Runtime.Serialization.EnumMember()]
    AcknowledgedAndReset = 3,
    
    [System.Runtime.Serialization.EnumMember()]
    Ignore = -1,
}

[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[System.Runtime.Serialization.DataContractAttribute(Name="enCardFormat", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.MessageQueues.Constants")]
public enum enCardFormat {
    
    [System.Runtime.Serialization.EnumMember()]
    Standard = 0,
    
    [System.Runtime.Serialization.EnumMember()]
    PIV_FASC_N = 1,
    
    [System.Runtime.Serialization.EnumMember()]
    SRSeries_15Digit = 2,
    
    [System.Runtime.Serialization.EnumMember()]
    SRSeries_10And12Digit = 3,
    
    [System.Runtime.Serialization.EnumMember()]
    CMV_U = 4,
    
    [System.Runtime.Serialization.EnumMember()]
    CMV_F = 5,
    
    [System.Runtime.Serialization.EnumMember()]
    HID_SE_Card = 6,
    
    [System.Runtime.Serialization.EnumMember()]
    Corporate_1000_48 = 7,
    
    [System.Runtime.Serialization.EnumMember()]
    Barcode_37 = 8,
    
    [System.Runtime.Serialization.EnumMember()]
    NXP_Desfire_56 = 9,
    
    [System.Runtime.Serialization.EnumMember()]
    AMAG_62 = 10,
    
    [System.Runtime.Serialization.EnumMember()]
    AMAG_32 = 11,
    
    [System.Runtime.Serialization.EnumMember()]
    AMAG_63 = 12,
    
    [System.Runtime.Serialization.EnumMember()]
    Corporate_1000_35 = 13,
    
    [System.Runtime.Serialization.EnumMember()]
    SeiwgV1 = 0,
    
    [System.Runtime.Serialization.EnumMember()]
    SeiwgGSC2_1 = 1,
    
    [System.Runtime.Serialization.EnumMember()]
    Legacy = 0,
    
    [System.Runtime.Serialization.EnumMember()]
    PIV_UUID = 4,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom150 = 150,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom151 = 151,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom152 = 152,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom153 = 153,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom154 = 154,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom155 = 155,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom156 = 156,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom157 = 157,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom158 = 158,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom159 = 159,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom160 = 160,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom161 = 161,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom162 = 162,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom163 = 163,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom164 = 164,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom165 = 165,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom166 = 166,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom167 = 167,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom168 = 168,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom169 = 169,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom170 = 170,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom171 = 171,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom172 = 172,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom173 = 173,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom174 = 174,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom175 = 175,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom176 = 176,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom177 = 177,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom178 = 178,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom179 = 179,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom180 = 180,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom181 = 181,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom182 = 182,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom183 = 183,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom184 = 184,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom185 = 185,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom186 = 186,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom187 = 187,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom188 = 188,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom189 = 189,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom190 = 190,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom191 = 191,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom192 = 192,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom193 = 193,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom194 = 194,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom195 = 195,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom196 = 196,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom197 = 197,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom198 = 198,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom199 = 199,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom200 = 200,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom201 = 201,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom202 = 202,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom203 = 203,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom204 = 204,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom205 = 205,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom206 = 206,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom207 = 207,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom208 = 208,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom209 = 209,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom210 = 210,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom211 = 211,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom212 = 212,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom213 = 213,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom214 = 214,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom215 = 215,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom216 = 216,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom217 = 217,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom218 = 218,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom219 = 219,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom220 = 220,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom221 = 221,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom222 = 222,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom223 = 223,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom224 = 224,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom225 = 225,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom226 = 226,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom227 = 227,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom228 = 228,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom229 = 229,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom230 = 230,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom231 = 231,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom232 = 232,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom233 = 233,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom234 = 234,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom235 = 235,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom236 = 236,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom237 = 237,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom238 = 238,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom239 = 239,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom240 = 240,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom241 = 241,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom242 = 242,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom243 = 243,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom244 = 244,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom245 = 245,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom246 = 246,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom247 = 247,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom248 = 248,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom249 = 249,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom250 = 250,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom251 = 251,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom252 = 252,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom253 = 253,
    
    [System.Runtime.Serialization.EnumMember()]
    Custom254 = 254,
}

[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[System.Runtime.Serialization.DataContractAttribute(Name="enCategoryType", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.MessageQueues.Constants")]
public enum enCategoryType {
    
    [System.Runtime.Serialization.EnumMember()]
    Custom = 11608,
    
    [System.Runtime.Serialization.EnumMember()]
    Date = 11606,
    
    [System.Runtime.Serialization.EnumMember()]
    General = 11604,
    
    [System.Runtime.Serialization.EnumMember()]
    Time = 11607,
    
    [System.Runtime.Serialization.EnumMember()]
    Email = 11648,
}

[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[System.Runtime.Serialization.DataContractAttribute(Name="enCommandType", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.MessageQueues.Constants")]
public enum enCommandType {
    
    [System.Runtime.Serialization.EnumMember()]
    ALL_COMMAND = 0,
    
    [System.Runtime.Serialization.EnumMember()]
    MANUAL_COMMAND = 1,
    
    [System.Runtime.Serialization.EnumMember()]
    CONDITIONAL_COMMAND = 2,
    
    [System.Runtime.Serialization.EnumMember()]
    SCHEDULED_COMMAND = 3,
}

[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[System.Runtime.Serialization.DataContractAttribute(Name="enDeviceTypes", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.MessageQueues.Constants")]
public enum enDeviceTypes {
    
    [System.Runtime.Serialization.EnumMember()]
    UNKNOWN_DEVICE = -1,
    
    [System.Runtime.Serialization.EnumMember()]
    READER_GROUP = 0,
    
    [System.Runtime.Serialization.EnumMember()]
    FLOOR_GROUP = 1,
    
    [System.Runtime.Serialization.EnumMember()]
    RELAY_READER_GROUP = 2,
    
    [System.Runtime.Serialization.EnumMember()]
    RELAY_GROUP = 3,
    
    [System.Runtime.Serialization.EnumMember()]
    ANCILLARY_DEVICE = 65,
    
    [System.Runtime.Serialization.EnumMember()]
    DOOR_DEVICE = 66,
    
    [System.Runtime.Serialization.EnumMember()]
    CAMERA_DEVICE = 67,
    
    [System.Runtime.Serialization.EnumMember()]
    DCU_DEVICE = 68,
    
    [System.Runtime.Serialization.EnumMember()]
    CONTROL_OUTPUT_DEVICE = 69,
    
    [System.Runtime.Serialization.EnumMember()]
    CONTROL_INPUT_DEVICE = 70,
    
    [System.Runtime.Serialization.EnumMember()]
    CONTROL_INTERCOM_DEVICE = 71,
    
    [System.Runtime.Serialization.EnumMember()]
    SYSTEM_DEVICE = 72,
    
    [System.Runtime.Serialization.EnumMember()]
    MONITOR_DEVICE = 73,
    
    [System.Runtime.Serialization.EnumMember()]
    READERALMSDIALOUT = 74,
    
    [System.Runtime.Serialization.EnumMember()]
    MONITORPNTDIALOUT = 75,
    
    [System.Runtime.Serialization.EnumMember()]
    UNUSED_SWITCHER_COMMAND_TABLE = 76,
    
    [System.Runtime.Serialization.EnumMember()]
    MONITORPOINT_DEVICE = 77,
    
    [System.Runtime.Serialization.EnumMember()]
    NODE_DEVICE = 78,
    
    [System.Runtime.Serialization.EnumMember()]
    AUXILIARY_OUTPUT = 79,
    
    [System.Runtime.Serialization.EnumMember()]
    PASSBACK_DEVICE = 80,
    
    [System.Runtime.Serialization.EnumMember()]
    READER_DEVICE = 82,
    
    [System.Runtime.Serialization.EnumMember()]
    SWITCH_ALARM_DEVICE = 83,
    
    [System.Runtime.Serialization.EnumMember()]
    SWITCH_VIDEO_DEVICE = 86,
    
    [System.Runtime.Serialization.EnumMember()]
    WORKSTATION_DEVICE = 87,
    
    [System.Runtime.Serialization.EnumMember()]
    OUTPUTRELAYX_DEVICE = 88,
    
    [System.Runtime.Serialization.EnumMember()]
    OUTPUTRELAYY_DEVICE = 89,
    
    [System.Runtime.Serialization.EnumMember()]
    DV_DEVICE = 85,
    
    [System.Runtime.Serialization.EnumMember()]
    DMP_TXION_DEVICE = 81,
    
    [System.Runtime.Serialization.EnumMember()]
    DMP_NODE_DEVICE = 90,
    
    [System.Runtime.Serialization.EnumMember()]
    AUXOUTPUT_GROUP_DEVICE = 97,
    
    [System.Runtime.Serialization.EnumMember()]
    FLOOR_GROUP_DEVICE = 102,
    
    [System.Runtime.Serialization.EnumMember()]
    FLOOR_GROUP_DEVICE64 = 103,
    
    [System.Runtime.Serialization.EnumMember()]
    FLOOR_DEVICE = 105,
    
    [System.Runtime.Serialization.EnumMember()]
    MONITOR_GROUP_DEVICE = 109,
    
    [System.Runtime.Serialization.EnumMember()]
    READER_GROUP_DEVICE = 114,
    
    [System.Runtime.Serialization.EnumMember()]
    INTRUSION_AREA = 118,
    
    [System.Runtime.Serialization.EnumMember()]
    CAMERA_DV_DEVICE = 93,
    
    [System.Runtime.Serialization.EnumMember()]
    ACCESS_CODE_DEVICE = 1000,
    
    [System.Runtime.Serialization.EnumMember()]
    SCHEDULED_COMMAND_DEVICE = 1001,
    
    [System.Runtime.Serialization.EnumMember()]
    TRIGGER_COMMAND_DEVICE = 1002,
}

[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[System.Runtime.Serialization.DataContractAttribute(Name="enFieldType", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.MessageQueues.Constants")]
public enum enFieldType {
    
    [System.Runtime.Serialization.EnumMember()]
    EditList = 7653,
    
    [System.Runtime.Serialization.EnumMember()]
    ListOnly = 7652,
    
    [System.Runtime.Serialization.EnumMember()]
    String = 7654,
    
    [System.Runtime.Serialization.EnumMember()]
    ExpiryDate = 10235,
}

}
