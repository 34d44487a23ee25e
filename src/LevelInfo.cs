global using LevelInfo = Level;
