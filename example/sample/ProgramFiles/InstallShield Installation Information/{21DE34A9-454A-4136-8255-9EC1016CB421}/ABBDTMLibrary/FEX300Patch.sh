#!/bin/sh
# Stand-in for the FEX300 patch setup, called with "/s /v/qn" from the folder the update runs in:
# writes the new driver dlls into Drivers/FEX300 there.
for dll in FEX300StartAlwView FEX300DTM; do
    echo "$dll 1.1.0.0" > "Drivers/FEX300/$dll.dll"
done
