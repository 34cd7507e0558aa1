// Stand-in for how the anti-cheat plug-in's namespace is reached in src/: Player_ShootingType.cs imports only
// CodeStage.AntiCheat and names `ObscuredTypes.ObscuredVector3`, so this alias makes `ObscuredTypes.X` resolve everywhere.
global using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;
