level1.png
level2.png
