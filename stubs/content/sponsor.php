sponsor.png
