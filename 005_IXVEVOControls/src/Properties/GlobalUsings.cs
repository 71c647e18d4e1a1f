global using PelsaTor.Presentation;
